using UnityEngine;
using static Program;

/// <summary>The tutorial battle scene: the tutorial mission, the player's preset ship, the battle managers and check points.</summary>
public static class TutorialScene
{
    public static void Build()
    {
    }
}
