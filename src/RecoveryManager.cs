/*
 * Snapshots and restores marked member values on scene components by reflection. GetTypesWith
 * finds every loaded type carrying RecoveryClassAttribute, FindObjectsOfType gathers their live
 * RecoveryClass instances, and GetDumpValues turns each member tagged with
 * RecoveryVariableAttribute into a RecoveryClassDump. Dumps are stored per runtime type in
 * dumpClasses, filled by DumpAllClasses or by RecoveryClass.OnDestroy. RecoveryClasses later
 * writes them back through SetValueFromDump into instances that still have NeedForRecovery set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;


public class RecoveryManager : SingletonObject<RecoveryManager>
{
    protected BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Keyed by runtime type, so it holds one snapshot per type: dumping a second instance of the
    /// same type overwrites the first, and on restore every matching instance receives that one
    /// snapshot.
    /// </summary>
    protected Dictionary<Type, RecoveryClassDump[]> dumpClasses;

    protected UnityEngine.Object[] instances;

    protected override void Awake()
    {
        base.Awake();
        dumpClasses = new Dictionary<Type, RecoveryClassDump[]>();
    }

    public virtual void CollectInstances()
    {
        IEnumerable<Type> recoveryTypes = GetTypesWith<RecoveryClassAttribute>(true);
        var collected = new List<UnityEngine.Object>();
        foreach (Type type in recoveryTypes)
        {
            // The filter keeps only RecoveryClass objects so later casts succeed; an instance
            // found under both its own marked type and a marked base type is added once per type.
            collected.AddRange(FindObjectsOfType(type).Where(i => i is RecoveryClass));
        }
        instances = collected.ToArray();
    }

    public virtual void DumpAllClasses(bool updateInstances)
    {
        // Replacing the dictionary discards earlier dumps, including those made by objects already
        // destroyed.
        dumpClasses = new Dictionary<Type, RecoveryClassDump[]>();
        if (updateInstances)
            CollectInstances();
        foreach (var instance in instances)
        {
            if ((instance as RecoveryClass).NeedForRecovery)
            {
                DumpClass(instance as RecoveryClass);
            }
        }
    }
    public virtual void DumpClass(RecoveryClass obj)
    {
        Type type = obj.GetType();
        RecoveryClassDump[] values = GetDumpValues(type, obj);
        dumpClasses[obj.GetType()] = values;
    }

    public virtual void RecoveryClasses()
    {
        IEnumerable<Type> recoveryTypes = GetTypesWith<RecoveryClassAttribute>(true);
        foreach (Type type in recoveryTypes)
        {
            IEnumerable<UnityEngine.Object> typeInstances = FindObjectsOfType(type).Where(i => i is RecoveryClass);
            foreach (var obj in typeInstances)
            {
                // The snapshot is looked up by the scanned type, not by the object's runtime type.
                if ((obj as RecoveryClass).NeedForRecovery && dumpClasses.ContainsKey(type) && dumpClasses[type] != null)
                {
                    try
                    {
                        SetValueFromDump(obj, dumpClasses[type]);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(string.Format("<color=red>Failed to restore {0}</color>", type.Name));
                        // The failure is logged with the type name and rethrown, so instances not
                        // yet processed stay unrestored.
                        throw e;
                    }
                }
            }
        }
    }

    public virtual RecoveryClassDump[] GetDumpValues(System.Type type, object obj)
    {
        var attributeType = typeof(RecoveryVariableAttribute);
        Type objType = obj.GetType();
        // Only members whose attribute type is exactly RecoveryVariableAttribute match; with
        // NonPublic and Instance, private members declared in base classes are not returned by
        // GetMembers.
        IEnumerable<MemberInfo> infoDump = objType.GetMembers(bindingFlags).
                                                     Where(m => m.GetCustomAttributes(false).Any(a => a.GetType() == attributeType));
        return infoDump.Select(o => new RecoveryClassDump(type, o, bindingFlags, obj)).ToArray();
    }

    public virtual void SetValueFromDump(object obj, RecoveryClassDump[] values)
    {
        if (values == null)
        {
            return;
        }
        Type objType = obj.GetType();
        foreach (var value in values)
        {
            if (value.MemberType == MemberTypes.Field)
            {
                objType.GetField(value.Name, bindingFlags).SetValue(obj, value.Value);
            }
            else if (value.MemberType == MemberTypes.Property)
            {
                objType.GetProperty(value.Name, bindingFlags).SetValue(obj, value.Value, null);
            }
        }
    }

    protected IEnumerable<System.Type> GetTypesWith<TAttribute>(bool inherit) where TAttribute : System.Attribute
    {
        // Scans every type of every loaded assembly; inherit true also matches subclasses of a
        // marked class, since the attribute's usage leaves inheritance on.
        return AppDomain.CurrentDomain.GetAssemblies().
                              SelectMany(a => a.GetTypes(), (a, t) => new { a, t }).
                              Where(a => a.t.IsDefined(typeof(TAttribute), inherit)).
                              Select(a => a.t);
    }
}
