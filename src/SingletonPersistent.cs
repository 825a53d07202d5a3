using UnityEngine;

/// <summary>
/// The first instance is kept across scenes and initialized once; later copies destroy their
/// own GameObject.
/// </summary>
public abstract class SingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            DontDestroyOnLoad(gameObject);
            Initialize();
        }
        else if (Instance != this as T)
        {
            Destroy(gameObject);
        }
    }

    public virtual void Initialize()
    {
    }
}
