/*
 * Rotate window that asks for a new player name until the player has renamed once.
 */
using System;
using I2.Loc;

public class WindowRename : RotateWindowBase
{
    public override bool IsAvailable()
    {
        return !SingletonObject<PlayerInfo>.Instance.playerNameIsRenamed;
    }
    public override void OpenWindow()
    {

        // The header is uppercased. Confirm stores the entered name, and both confirm and cancel
        // close through the manager so its currentWindow is cleared. CheckNewNickaname is passed
        // to the input window along with the OK and CANCEL terms.
        SingletonObject<MessageBoxManager>.Instance.ShowInputFieldWindow(
            ScriptLocalization.Get("common/RENAME_HEADER").ToUpper(),
            ScriptLocalization.Get("common/RENAME_INSTRUCTIONS"),
            ScriptLocalization.Get("common/Enter text..."),
            delegate (string result)
            {

                SingletonObject<PlayerInfo>.Instance.PlayerName = result;
                SingletonObject<RotateWindowsManager>.Instance.CloseWindow();
            },
            delegate ()
            {
                SingletonObject<RotateWindowsManager>.Instance.CloseWindow();
            },
            SingletonObject<PlayerInfo>.Instance.CheckNewNickaname,
            "common/OK",
            "common/CANCEL",
            null);

    }
}
