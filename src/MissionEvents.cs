/*
 * Base for mission scripts. It holds the event name the mission waits for, which MessageController
 * sets through the static instance, and subclasses decide in setEventDone how incoming events are
 * matched. WaitAndShow shows the tutorial arrow at TargetGO after a delay, if TargetGO is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MissionEvents : MonoBehaviour {
    public string WaitingFor;
    protected bool EventDone = false;

    public static MissionEvents instance;
    protected TutorialAutoArrow TutorialAutoArrow_scr;
    protected GameObject TargetGO;

    public abstract void Start();
    public abstract void PlayerDead();
    public abstract void setEventDone(string Event);

    public virtual void setWaitEvent(string str)
    {
        WaitingFor = str;
    }
    public void unsetWaitEvent()
    {
        WaitingFor = string.Empty;
    }

    protected IEnumerator WaitAndShow(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        showArrow();
    }
    private void showArrow()
    {
        if (TargetGO != null)
        {
            TutorialAutoArrow_scr.ShowArrow(TargetGO.transform.position);
            Debug.Log("TargetGO found!!!");
        }
        else Debug.Log("TargetGO doesn't found!");
    }
}
