using I2.Loc;
using UnityEngine;

/// <summary>Battle log (kills, captures): lines go to the chat layer, so they read as a feed among chat messages.</summary>
public class LogManager : SingletonObject<LogManager>
{
    public void Draw(LogMessageTypeEnum type, BaseNetworkPlayer first, BaseNetworkPlayer second)
    {
        var chat = ChatController.Instance;
        var line = Instantiate(chat.messagePrefab, chat.messageLayer, false).GetComponent<ChatMessageController>();
        switch (type)
        {
            case LogMessageTypeEnum.Kill:
                // No killer, or the ship sank itself.
                if (first == null || first == second)
                    line.SetAsSuicideText(second.NickName);
                else
                    line.SetAsKillerText(first.NickName, second.NickName);
                break;
            case LogMessageTypeEnum.FriendlyCap:
                line.SetAsPlainText(string.Format(ScriptLocalization.Get("battle/POINT_CAPTURED"), first.NickName), HudManager.Instance.alliesColor);
                break;
            case LogMessageTypeEnum.EnemyCap:
                line.SetAsPlainText(string.Format(ScriptLocalization.Get("battle/POINT_CAPTURED"), first.NickName), HudManager.Instance.enemyColor);
                break;
        }
    }
}
