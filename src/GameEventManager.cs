/// <summary>Battle events: the achievements count them as signals, and the mission waits for a capture.</summary>
public class GameEventManager : SingletonObject<GameEventManager>
{
    public void RaiseEvent(GameEventTypeEnum type, SignalParams signal)
    {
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
