using System;

/// <summary>Battle events: listeners of OnGameEvent, and the achievements, which count them as signals.</summary>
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
    }
}
