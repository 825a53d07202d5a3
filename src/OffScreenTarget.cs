/*
 * Keeps a screen-edge arrow pointing at one world target each frame. A target in front of the
 * camera and on screen hides the arrow. One off screen puts it at the projected point, raised 100
 * pixels. For a target behind the camera, x is mirrored around the screen centre and y drops to
 * -1000.
 */
using UnityEngine;

public class OffScreenTarget : MonoBehaviour
{
    public static OffScreenTarget Instance;
    public GameObject Arrow;
    private Transform target;

    [Header("Info settings")]
	public bool clampX = true;
	public bool clampY;
	public float clampBorder = 12f;
	public Vector2 offset;
	public Vector2 offsetYClamp;

	void Awake()
	{
        Instance = this;
    }

	void Start()
	{
	}

	void Update()
	{
		UpdateTargetMark();
	}

	public void setTarget(Transform t)
	{
		target = t;
	}

	void UpdateTargetMark()
	{
        if (target == null)
        {
			Arrow.gameObject.SetActive(false);
            return;
        }
        else
			Arrow.gameObject.SetActive(true);

		var tp = target.position;
		var plane = new Plane(Camera.main.transform.forward, Camera.main.transform.position);
		float fY = 100;

		var vp = Camera.main.WorldToViewportPoint(tp);
		Vector2 pos = new Vector2(vp.x * Screen.width, Screen.height * vp.y);

		// Example for a target behind the camera on a 1920-wide screen: projected x 1500 gives dx
		// 540, so the arrow goes to x 420.
		if (!plane.GetSide(tp))
		{
			pos.y = -1000f;
			fY = 0;

			// look to left or right
			float dx = pos.x - Screen.width / 2;
            pos.x = Screen.width / 2 - dx;
        }
		else
		{
			if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height)
			{
				Arrow.gameObject.SetActive(false);
				return;
			}
			pos.y += fY;
		}

		if (clampX)
			pos.x = Mathf.Clamp(pos.x, clampBorder, Screen.width - clampBorder);
		if (clampY)
			pos.y = Mathf.Clamp(pos.y, clampBorder, Screen.height - clampBorder);

		Arrow.transform.position = new Vector3(pos.x + offset.x, pos.y, 0);
    }
}
