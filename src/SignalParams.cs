/// <summary>A game event that achievements count: its signal type and the conditions it meets.</summary>
public abstract class SignalParams
{
    /// <summary>The signal type, compared with AchievementTemplate.signalType.</summary>
    public abstract int GetSignalLoc();

    /// <summary>Whether the signal meets a template's parameters; none (empty) matches any signal.</summary>
    public virtual bool CheckConditions(object parameters)
    {
        return true;
    }
}
