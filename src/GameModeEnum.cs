/// <summary>Battle modes of a room.</summary>
public enum GameModeEnum
{
    TeamDeathmatch,
    Deathmatch,
    Epicenter,
    Tutorial,
    F8test
}
