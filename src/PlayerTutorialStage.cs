/// <summary>How far the player got in the tutorial.</summary>
public enum PlayerTutorialStage
{
    BEGIN,
    FINISHED
}
