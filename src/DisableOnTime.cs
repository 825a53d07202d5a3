/*
 * Deactivates the GameObject after it has stayed enabled longer than seconds.
 */
using UnityEngine;

public class DisableOnTime : MonoBehaviour
{
    public float seconds;
    float timer;

    void OnEnable()
    {
        // Restarts the count on every re-enable.
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer > seconds)
        {
            gameObject.SwitchActive(false);
        }
    }
}
