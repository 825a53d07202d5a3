using UnityEngine;

/// <summary>Muzzle particles and shot sounds of a weapon; one of each is picked at random per shot.</summary>
public class WeaponEffect : MonoBehaviour
{
    public GameObject[] shotParticles;
    public AudioClip[] shotSounds;
}
