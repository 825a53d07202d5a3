using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary> hall fame clan viewer </summary>
public class ClanListViewer : MonoBehaviour
{
	/// <summary> rectprefab of player row </summary>
	[Header("Objects")]
	public RectTransform rowPrefab;

	/// <summary> content view clain list </summary>
	public RectTransform content;

	/// <summary> clan list viewer </summary>
	public ScrollRect viewer;

	public Text updateTextInfo;

	public GameObject updateProcessSpiner;

	/// <summary> Window object </summary>
	public GameObject window;

	public Text clanName;

	public Text description;

	public Image icon;

	int page;

	public Text pageCounterText;

	LeaderboardType leaderboardType;

	/// <summary> Max row in list </summary>
	public int maxRowsInList = 10;

	/// <summary> row height </summary>
	protected float rowHeight;

	/// <summary> rooms list </summary>
	protected RoomInfo[] currentRooms;

	protected List<ClanListRow> userDrawables;

	/// <summary> update list in progress </summary>
	protected bool updateInProgress;

	/// <summary>
	/// Selects whether the normal list or the unfilled clans are shown.
	/// </summary>
	enum LeaderboardType
	{
		normal,
		unfilled
	}
}
