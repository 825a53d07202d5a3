using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for drawing row in clan list viewer
/// </summary>
public class ClanListRow : MonoBehaviour
{
	/// <summary>
	/// Holds references only; filling them is done by the clan list viewer.
	/// </summary>
	public Image icon;
	public Text numberText;
	public Text clanName;
	public Text points1Text;
	public Text points2Text;
	public Text fillText;
}
