/*
 * Each frame sets the model's local roll: a sine swing while alive, then, once deathState is set,
 * a steady sink with a growing list.
 */
using UnityEngine;

/// <summary>Rocking of a ship model on the waves; after death it lists and sinks.</summary>
public class MoveAnimation : MonoBehaviour
{
    public bool isMainPlayer;
    public bool deathState;
    public float rockAngle = 2f;
    public float rockPeriod = 4f;
    public float sinkSpeed = 2f;
    public float deathList = 20f;

    private float sunk;

    void Update()
    {
        if (deathState)
        {
            sunk += sinkSpeed * Time.deltaTime;
            transform.localPosition = Vector3.down * sunk;
            // List in degrees equals the sunk depth, capped: with defaults, 5 s gives 10 units
            // down and 10°, holding at 20° from 10 s on.
            transform.localRotation = Quaternion.Euler(0, 0, Mathf.Min(deathList, sunk));
            return;
        }
        // A full swing of ±rockAngle degrees takes rockPeriod seconds.
        transform.localRotation = Quaternion.Euler(0, 0, rockAngle * Mathf.Sin(Time.time * 2f * Mathf.PI / rockPeriod));
    }
}
