using System;

/// <summary>Battle events: listeners of OnGameEvent, the achievements, which count them as signals, and the mission waiting for a capture.</summary>
public class GameEventManager : SingletonObject<GameEventManager>
{
    public event Action<GameEventTypeEnum, SignalParams> OnGameEvent;

    public void RaiseEvent(GameEventTypeEnum type, SignalParams signal)
    {
        if (OnGameEvent != null)
        {
            OnGameEvent(type, signal);
        }
        if (Achievements.AchievementsManager.Instance != null)
        {
            Achievements.AchievementsManager.Instance.CallSignal(signal);
        }
        if (type == GameEventTypeEnum.LocalPlayerCapture && MissionEvents.instance != null)
        {
            MissionEvents.instance.setEventDone("CaptureCheckPoint");
        }
    }
}
