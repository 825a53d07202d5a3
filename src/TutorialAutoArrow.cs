/*
 * Places a bouncing tutorial arrow next to a point, on the side away from the nearest screen edge.
 * ShowArrow(Vector3) finds that edge, offsets the arrow by WidthOffset and rotates it to match,
 * then starts a looping tween. The Transform overloads pass in the target's position, optionally
 * after a delay. Instance keeps the first object that wakes.
 */
using System;
using UnityEngine;

public class TutorialAutoArrow : MonoBehaviour
{
    public static TutorialAutoArrow Instance;
    public UnityEngine.Sprite icon;

    public GameObject TutorialArrowGO;
    public float WidthOffset;

    private float Timer;
    private int number;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void ShowTutorArrow(Transform target)
    {
        ShowArrow(target.position);
    }

    /// <summary>
    /// The delayed call reads target.position when it fires, so it uses the target's position at
    /// that moment.
    /// </summary>
    public void ShowArrow(Transform target, float WithDelay = 0.3f)
    {
        if (WithDelay > 0)
            this.Invoke(() => {
                ShowArrow(target.position);
            }, WithDelay);
        else
            ShowArrow(target.position);
        Debug.Log("target.position = " + target.position);
    }

    public void ShowArrow(Vector3 TargetPos)
    {
        // TargetPos is treated as screen pixels; z is left out of the edge test but kept in the
        // arrow's position.
        Vector2 pos = new Vector2(TargetPos.x, TargetPos.y);
        float[] distance = new float[4];
        distance[0] = Screen.width - pos.x;
        distance[1] = pos.x;
        distance[2] = Screen.height - pos.y;
        distance[3] = pos.y;
        
        // Picks the edge with the smallest distance; on a tie the earlier one wins, in the order
        // right, left, top, bottom. Example on 1920x1080: point (1800, 500) is 120 from the right
        // edge, so the arrow sits WidthOffset to its left with no rotation.
        float D = Mathf.Infinity;
        int number = 0;
        for (int i=0; i<distance.Length; i++)
        {
            if(distance[i] < D)
            {
                D = distance[i];
                number = i;
            }
        }

        string move = String.Empty;
        switch (number)
        {
            case 0:
                TutorialArrowGO.transform.position = TargetPos - new Vector3(WidthOffset, 0, 0);
                TutorialArrowGO.transform.rotation = Quaternion.Euler(0, 0, 0);
                move = "x";
                break;
            case 1:
                TutorialArrowGO.transform.position = TargetPos + new Vector3(WidthOffset, 0, 0);
                TutorialArrowGO.transform.rotation = Quaternion.Euler(0, 0, 180);
                move = "x";
                break;
            case 2:
                TutorialArrowGO.transform.position = TargetPos - new Vector3(0, WidthOffset, 0);
                TutorialArrowGO.transform.rotation = Quaternion.Euler(0, 0, 90);
                move = "x";
                break;
            case 3:
                TutorialArrowGO.transform.position = TargetPos + new Vector3(0, WidthOffset, 0);
                TutorialArrowGO.transform.rotation = Quaternion.Euler(0, 0, 270);
                move = "x";
                break;
        }
        
        TutorialArrowGO.SetActive(true);
        // The arrow moves 10 units and back in a loop, ignoring time scale, so it keeps moving
        // while the game is paused.
        iTween.MoveBy(TutorialArrowGO, iTween.Hash(move, 10, "easeType", iTween.EaseType.easeInOutExpo, "loopType", iTween.LoopType.pingPong, "ignoretimescale", true));
    }

    /// <summary>
    /// Only deactivates the object; the tween started by ShowArrow is not stopped here.
    /// </summary>
    public void HideArrow()
    {
        TutorialArrowGO.SetActive(false);
    }
}
