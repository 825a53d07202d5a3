// Stand-in for Photon PUN classic: PhotonView (ids, ownership, local RPCs, serialization) and Photon.MonoBehaviour.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null)
                    pvCache = PhotonView.Get(this);
                return pvCache;
            }
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    private int viewIdField;

    /// <summary>The owner's ID is viewID / MAX_VIEW_IDS; ids below MAX_VIEW_IDS are scene views with no owner.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            viewIdField = value;
        }
    }

    public int ownerId;
    public List<Component> ObservedComponents = new List<Component>();

    /// <summary>Stand-in record: the values the last serialization pass wrote (isMine views only).</summary>
    public PhotonStream lastSerialized;

    /// <summary>Mine when the local player owns it, or when unowned and this client is the master (in a room or offline).</summary>
    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }
    public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>(); }

    /// <summary>Runs the [PunRPC] method of that name on this object's components at once, unless the targets are only the others.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
        parameters = parameters ?? new object[0];

        var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (System.Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.GetCustomAttribute<PunRPC>() == null) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == parameters.Length)
                        m.Invoke(behaviour, parameters);
                    else if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    {
                        var args = new object[ps.Length];
                        parameters.CopyTo(args, 0);
                        args[parameters.Length] = info;
                        m.Invoke(behaviour, args);
                    }
                    else continue;
                    found = true;
                }
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property! Args: " + parameters.Length);
    }

    /// <summary>The writing pass: an isMine view has its observed components write into a new stream, kept in lastSerialized.</summary>
    internal void SerializeView()
    {
        if (!isMine || ObservedComponents.Count == 0) return;
        var stream = new PhotonStream(true, null);
        ExecuteOnSerialize(stream, new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this));
        lastSerialized = stream;
    }

    private void ExecuteOnSerialize(PhotonStream stream, PhotonMessageInfo info)
    {
        foreach (Component observed in ObservedComponents)
        {
            if (observed == null) continue;
            MethodInfo m = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(observed, new object[] { stream, info });
        }
    }
}
