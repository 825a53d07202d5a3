using UnityEngine;
using UnityEngine.UI;

/// <summary>Speed readout of the own ship: the number, the speed bar (forward or reverse share) and the throttle bar.</summary>
public class Speedometer : SingletonObject<Speedometer>
{
    public Text speedText;
    public Image speedFill;
    public Image throttleFill;

    public void Draw(float throttle, float speed, float maxForward, float maxBackward)
    {
        speedText.UpdateText(Mathf.RoundToInt(speed).ToString());
        float max = speed >= 0 ? maxForward : maxBackward;
        speedFill.fillAmount = max > 0 ? Mathf.Abs(speed) / max : 0f;
        throttleFill.fillAmount = Mathf.Abs(throttle);
    }
}
