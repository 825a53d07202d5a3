/*
 * Switches tab headers and their content objects so the chosen panel shows the active sprite and
 * colours, while the rest show inactive ones. The last chosen index is kept and reapplied in
 * Start, so index 0 opens by default.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controlls and opens panels
/// </summary>
public class PanelManager : MonoBehaviour
{
	[Header ("Header settings")]
	public Sprite activeSprite;
	public Sprite noActiveSprite;
	public Color activeColor;
	public Color noActiveColor;
	public Color noActiveTextColor;

	[Space (10)]
	public PanelObject[] panels;

	int forcedPanel;

	void Start ()
	{
		OpenPanel (forcedPanel);
	}

	/// <summary>
	/// Opens current panel
	/// </summary>
	/// <param name="index"></param>
	public virtual void OpenPanel (int index)
	{
		forcedPanel = index;
		for (int i = 0; i < panels.Length; i++)
		{
			// && binds before ||. A panel with index -1 matches by its array position and any
			// other panel by its own index, so panels sharing an index open together.
			if (panels [i].index == -1 && i == index || panels [i].index == index)
			{
				panels [i].panelHeader.sprite = activeSprite;
				panels [i].panelHeader.color = activeColor;
				if (panels [i].headerText)
				{
					panels [i].headerText.color = activeColor;
				}
				if (panels [i].panelContent != null)
				{
					panels [i].panelContent.SwitchActive (true);
				}
			}
			else
			{
				panels [i].panelHeader.sprite = noActiveSprite;
				panels [i].panelHeader.color = noActiveColor;
				if (panels [i].headerText)
				{
					panels [i].headerText.color = noActiveTextColor;
				}
				if (panels [i].panelContent != null)
				{
					panels [i].panelContent.SwitchActive (false);
				}
			}
		}
	}
}

/// <summary>
/// Make an ability to create differents variations
/// for panels and opens it by index
/// </summary>
[System.Serializable]
public class PanelObject
{
	/// <summary>
	/// -1 means the panel is selected by its position in the panels array.
	/// </summary>
	public int index = -1;
	public Text headerText;
	public Image panelHeader;
	public GameObject panelContent;
}
