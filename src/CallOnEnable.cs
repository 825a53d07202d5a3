/*
 * Invokes the inspector-assigned UnityEvent each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class CallOnEnable : MonoBehaviour
{
	public UnityEvent call;

	void OnEnable()
	{
		if (call != null)
		{
			call.Invoke();
		}
	}
}
