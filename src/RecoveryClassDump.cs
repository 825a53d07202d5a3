/*
 * Holds one field or property value of an object, read by reflection when constructed and later
 * written back by RecoveryManager.
 */
using System.Reflection;
using UnityEngine;

public class RecoveryClassDump
{
    public RecoveryClassDump(System.Type instanceType, MemberInfo info, BindingFlags flags, object obj)
    {
        InstanceType = instanceType;
        Name = info.Name;
        MemberType = info.MemberType;
        // The member is looked up again by name on the object's runtime type with the given flags,
        // so those flags must match the ones used to find it.
        System.Type objType = obj.GetType();
        if (MemberType == MemberTypes.Field)
        {
            Value = objType.GetField(Name, flags).GetValue(obj);
        }
        else if (MemberType == MemberTypes.Property)
        {
            Value = objType.GetProperty(Name, flags).GetValue(obj, null);
        }
        else
        {
            // For any other member kind Value stays null, and SetValueFromDump ignores the entry.
            Debug.LogError(string.Format("ERROR. {0} {1} not Field or Property", info.Name, MemberType));
        }
    }

    public string Name { get; private set; }
    public MemberTypes MemberType { get; private set; }
    public object Value { get; private set; }
    public System.Type InstanceType { get; private set; }

    public override string ToString()
    {
        return string.Format("name: {0}, type: {1}, value: {2}", Name, MemberType, Value);
    }
}
