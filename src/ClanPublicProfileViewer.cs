/*
 * Holds the window and the inspector-assigned texts and icon that show a clan's public profile;
 * nothing here fills them in.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for drawing clan public profile
/// </summary>
public class ClanPublicProfileViewer : MonoBehaviour
{
	public GameObject window;

	[Header("Clan Public Profile Viewer")]
	public Text clanName;

	public Text description;

	public Image icon;

	public Text creationDate;

	public Text currentPoints;

	public Text lastPoints;

	public Text totalPoints;

	public Text bestPlayerNameLast;
}
