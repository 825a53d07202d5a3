/// <summary>The local player captured a point with the ship shipId.</summary>
public class SignalCaptureParams : SignalParams
{
    public string shipId;

    public override int GetSignalLoc()
    {
        return (int)GameEventTypeEnum.LocalPlayerCapture;
    }

    /// <summary>A template's parameters name the ship the capture must be made with.</summary>
    public override bool CheckConditions(object parameters)
    {
        string ship = parameters as string;
        return string.IsNullOrEmpty(ship) || ship == shipId;
    }
}
