/*
 * Turns the target camera off and back on every frame.
 */
using UnityEngine;

public class RefreshCamera : MonoBehaviour {

    public Camera target;
	
	public void Update ()
	{
		target.enabled = false;
		target.enabled = true;
	}
}
