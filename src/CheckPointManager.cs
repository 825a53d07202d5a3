/*
 * Gathers the battle's capture points, shows both team scores each frame, and colours point marks
 * and the local fill panel by a capture value whose sign names the team (positive Blue, negative
 * Red) and whose size out of 10 shows progress. Colours become ally or enemy colours by comparing
 * that team with the local player's team, so LocalPlayer must be set whenever colouring runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Capture points of the battle: team scores, the colour of each point's mark by its capture
/// meter (-10 red .. 10 blue), and the fill panel of the point the local player is taking.
/// </summary>
public class CheckPointManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last manager to wake is the one reached.
    /// </summary>
    public static CheckPointManager instance;

    public List<CheckPoint> points = new List<CheckPoint>();
    public Text blueScoreText;
    public Text redScoreText;
    public GameObject fillPanel;
    public Image fillImage;

    public int BluePointCount { get; set; }
    public int RedPointCount { get; set; }

    void Awake()
    {
        instance = this;
    }

    public void addPoint(CheckPoint point)
    {
        points.Add(point);
    }

    Color TeamColor(int capture, Color neutral)
    {
        if (capture == 0)
            return neutral;
        TeamEnum team = capture > 0 ? TeamEnum.Blue : TeamEnum.Red;
        return team == SingletonObject<NetworkManager>.Instance.LocalPlayer.Team ? HudManager.Instance.alliesColor : HudManager.Instance.enemyColor;
    }

    public void PointColoring(int capture, CheckPoint point)
    {
        // Example: capture -5 blends halfway from the neutral colour toward the colour of the Red
        // team, ally or enemy.
        point.ChangePointMarkColor(Color.Lerp(point.neutralColor, TeamColor(capture, point.neutralColor), Mathf.Abs(capture) / 10f));
    }

    public void UpdateFillPanel(int capture)
    {
        fillPanel.SetActive(true);
        fillImage.fillAmount = Mathf.Abs(capture) / 10f;
        fillImage.color = TeamColor(capture, Color.white);
    }

    void Update()
    {
        blueScoreText.UpdateText(BluePointCount.ToString());
        redScoreText.UpdateText(RedPointCount.ToString());
        // Hides the panel only once every point is OutPoint or blocked; with no points All is
        // true, so it stays hidden.
        if (points.All(p => p.OutPoint || p.isBlocked))
        {
            fillPanel.SwitchActive(false);
        }
    }
}
