using UnityEngine;

/// <summary>Pulses the object's scale while enabled; Reset puts back the scale it started with.</summary>
public class UIAnimationScale : MonoBehaviour
{
    public float amplitude = 0.1f;
    public float period = 1f;

    private Vector3 startScale;
    private float time;

    void Awake()
    {
        startScale = transform.localScale;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localScale = startScale * (1f + amplitude * Mathf.Sin(time * 2f * Mathf.PI / period));
    }

    public void Reset()
    {
        time = 0;
        transform.localScale = startScale;
    }
}
