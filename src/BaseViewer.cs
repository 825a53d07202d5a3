using UnityEngine;

/// <summary>
/// Base implementation for views, opening by singleton manager
/// </summary>
public abstract class BaseViewer : MonoBehaviour
{
	/// <summary>
	/// Does nothing by default; subclasses override it to show their window.
	/// </summary>
	public virtual void OpenWindow ()
	{

	}
}
