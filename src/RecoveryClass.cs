/*
 * Base for networked components whose marked members are snapshotted into RecoveryManager when
 * destroyed, only for the locally owned copy.
 */
using Photon;
using UnityEngine;

public class RecoveryClass : Photon.MonoBehaviour
{
    public bool NeedForRecovery { get; protected set; }

    protected virtual void Awake()
    {
        if (photonView != null)
        {
            // Without a photonView the flag stays false, so the object is never dumped or
            // restored.
            NeedForRecovery = photonView.isMine;
        }
    }

    protected virtual void OnDestroy()
    {
        if (NeedForRecovery)
        {
            RecoveryManager.Instance.DumpClass(this);
        }
    }
}
