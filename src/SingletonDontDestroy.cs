/*
 * Generic base that keeps the first instance of a component alive across scene loads and destroys
 * the GameObject of any later duplicate.
 */
using UnityEngine;



public abstract class SingletonDontDestroy<T> : MonoBehaviour where T : MonoBehaviour
{
    protected bool isDestroyed;

    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            DontDestroyOnLoad(this);
        }
        else if (Instance != this as T)
        {
            // Subclasses can check isDestroyed after calling base.Awake to skip setup on a
            // duplicate that is about to be removed.
            isDestroyed = true;
            Destroy(gameObject);
        }
    }
}
