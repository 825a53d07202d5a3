// Stand-in for the Unity engine: Camera with a perspective projection from its transform and field of view.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cams = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>x, y in 0..1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(p.x / (p.z * tan * aspect) * 0.5f + 0.5f, p.y / (p.z * tan) * 0.5f + 0.5f, p.z);
        }
    }
}
