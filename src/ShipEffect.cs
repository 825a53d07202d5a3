using UnityEngine;

/// <summary>Death effects of a ship: explosion visuals and sounds, and the bubbles as it sinks with their timings.</summary>
public class ShipEffect : MonoBehaviour
{
    public GameObject[] deathExplosionVisual = new GameObject[0];
    public AudioClip[] deathExplosionSound = new AudioClip[0];
    public GameObject deathBubbles;
    /// <summary>Layout of bubble points for a ship of defaultBubblesPointsSize length.</summary>
    public GameObject deathBubblesPoints;
    public int defaultBubblesPointsSize = 100;
    public float firstSpawnDelay = 1f;
    public float betweenSpawnDelay = 0.2f;
    public float afterSpawnDelay = 3f;
    public float betweenDestroyDelay = 0.2f;
}
