using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	// The target we are following
	public Transform target;
	// The distance in the x-z plane to the target
	public float distance = 3.0f;
	// the height we want the camera to be above the target
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public float rotationDamping = 10.0f;

	void FixedUpdate()
	{
		// Point behind and above the target in its own local space, so it turns with the target.
		Vector3 wantedPosition = target.TransformPoint(0, height, -distance);
		// Lerp by deltaTime times damping closes that share of the gap each step; damping 5 at
		// 0.02s moves 10% of the way.
		transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);
		if (smoothRotation)
		{

			// Aims from the camera's current, lagging position, not the wanted one.
			Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		else transform.LookAt(target, target.up);
	}

	private void Update()
	{
		// Escape quits the whole application from this component.
		if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
	}
}
