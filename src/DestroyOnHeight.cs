/*
 * Once the object drops below a world-space height, it deactivates the object, stops its
 * particles, or destroys it, checked in that order.
 */
using UnityEngine;

public class DestroyOnHeight : MonoBehaviour {

    public float height;
    public bool disable;
    public bool stopParticles;
    bool stopped;

    void Update()
    {
        if (stopped)
            return;

        if (transform.position.y < height)
        {
            if (disable)
            {
                gameObject.SwitchActive(false);
            }
            else if (stopParticles)
            {
                var particleSystem = GetComponent<ParticleSystem>();
                if (particleSystem)
                {
                    particleSystem.Stop(true);
                }
            }
            else
            {
                Destroy(gameObject);
            }

            // Set even when no ParticleSystem was found, so the height check acts only once.
            stopped = true;
        }
    }
}
