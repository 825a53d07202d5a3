using UnityEngine;

/// <summary>
/// Network body of a ship. The owner sends position, heading and aim direction with the send
/// time; other clients keep them as the network state and follow it in NetworkBehavior.
/// </summary>
[RecoveryClass]
public abstract class BaseNetworkAvatar : RecoveryClass
{
    public Vector3 networkPosition;
    public float networkRotation;
    public double lastSendTime;
    public double lastReceiveTime;

    /// <summary>Aim direction: the owner's own aim, or the one received for a remote ship.</summary>
    public Vector3 Direction { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        networkPosition = transform.position;
        networkRotation = transform.eulerAngles.y;
    }

    public abstract GameObject Spawn(InventoryInfoItem shipInfo);
    public abstract void Die();
    public abstract void Reset();
    public abstract void ResetControl();
    protected abstract void NetworkBehavior();

    /// <summary>Owner side of a physics step: the aim direction that is sent to the others.</summary>
    protected virtual void LocalBehavior()
    {
        Direction = GetComponent<EquipmentController>().AimDirection;
    }

    /// <summary>Snaps the ship to the last received state.</summary>
    public void ForceNetworkUpdate()
    {
        transform.position = networkPosition;
        transform.rotation = Quaternion.Euler(0, networkRotation, 0);
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.eulerAngles.y);
            stream.SendNext(Direction);
            stream.SendNext(PhotonNetwork.time);
        }
        else
        {
            networkPosition = (Vector3)stream.ReceiveNext();
            networkRotation = (float)stream.ReceiveNext();
            Direction = (Vector3)stream.ReceiveNext();
            lastSendTime = (double)stream.ReceiveNext();
            lastReceiveTime = PhotonNetwork.time;
        }
    }
}
