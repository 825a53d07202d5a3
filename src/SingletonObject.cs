/*
 * Minimal singleton base: each Awake overwrites Instance, so the most recently awakened object
 * wins, and nothing here keeps it across scenes.
 */
using UnityEngine;

public abstract class SingletonObject<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
