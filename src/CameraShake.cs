/*
 * Shakes the attached transform in its local X-Z plane. Shake sets an intensity and a duration.
 * Each FixedUpdate then pushes the position a random step whose size fades with the time left, and
 * lerps it back toward the start position captured in Start. Y stays pinned to its initial value.
 * Nothing runs while the shake time is zero or time is paused.
 */
using UnityEngine;

public class CameraShake : SingletonObject<CameraShake>
{
	private Vector3 m_InitialPos;
	private float m_ShakeIntensity = 0f;
	private float m_ShakeTime = 0f;
	private float m_CurrentIntensity = 0f;
	private float m_CurrentTime = 0f;

    void Start()
	{
        m_InitialPos = this.transform.localPosition;
	}

	// update the shake patameters each frame
	void FixedUpdate()
	{
		if (m_ShakeTime <= float.Epsilon || Mathf.Abs(Time.timeScale) <= float.Epsilon)
		{
			return;
		}

		m_CurrentTime = Mathf.Max(0, m_CurrentTime - Time.deltaTime);
		if (m_CurrentTime >= float.Epsilon)
		{
            float angl = UnityEngine.Random.value * 2 * Mathf.PI;

            this.transform.localPosition = new Vector3(this.transform.localPosition.x + Mathf.Cos(angl) * m_CurrentIntensity,
										  m_InitialPos.y,
                                          this.transform.localPosition.z + Mathf.Sin(angl) * m_CurrentIntensity);
            
			// Intensity scales linearly with the time left. With a duration of 1 and 0.25 left,
			// the step is a quarter of the starting intensity.
			m_CurrentIntensity = m_ShakeIntensity * (m_CurrentTime / m_ShakeTime);
		}

		// Squaring k keeps the pull back weak early in the shake and strong near its end. Offsets
		// below a squared length of 0.0001 snap straight to the start position.
		float k = Mathf.Clamp01(1.0f - m_CurrentTime / m_ShakeTime); // zero when shake starts to 1 when shake finished

		if ((this.transform.localPosition - m_InitialPos).sqrMagnitude > 0.0001f)
		{
            this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, m_InitialPos, k * k);
		}
		else
		{
            this.transform.localPosition = m_InitialPos;
		}
	}

	public void Shake (float intensity, float time)
	{
		// Adding the intensity still left lets a new shake stack on one in progress. For example,
		// 0.2 remaining plus a new 0.5 starts at 0.7.
		m_ShakeIntensity = m_CurrentIntensity + intensity;
		m_ShakeTime = time;

		m_CurrentIntensity = m_ShakeIntensity;
		m_CurrentTime = time;
	}
}
