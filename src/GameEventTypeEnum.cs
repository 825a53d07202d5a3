/// <summary>Battle events raised through GameEventManager.</summary>
public enum GameEventTypeEnum
{
    LocalPlayerCapture
}
