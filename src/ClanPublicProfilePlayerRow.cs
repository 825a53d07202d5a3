using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for drawing player row in clan public profile viewer
/// </summary>
public class ClanPublicProfilePlayerRow : MonoBehaviour
{
	/// <summary>
	/// Holds references only; the profile viewer writes the values.
	/// </summary>
	public Text numberText;
	public Text playerNameText;
	public Text points1Text;
	public Text points2Text;
}
