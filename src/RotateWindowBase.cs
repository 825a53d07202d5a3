/*
 * Base for windows the rotate manager shows; subclasses decide availability.
 */
using UnityEngine;

public abstract class RotateWindowBase : MonoBehaviour {

    public virtual void OpenWindow()
    {
    }

    public virtual void CloseWindow()
    {
    }

    public abstract bool IsAvailable();
}
