/*
 * One inspector-edited tutorial step read by MessageController: its text keys, display type,
 * timing and end conditions, target marker, waited-for mission event and trigger event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class TutorialMessage
{
    public bool skip;
    public string coment;
    public int number;
    public Transform TargetGO;
    public string MessageText;
    public BriefingTypeEnum type;
    public GameObject Marker;
    public bool EndByTimer;
    public float Timer;
    public bool InvokeNext;
    public bool EndByEvent;
    public string WaitingFor;
    public UnityEvent triggerEvent;
    public bool EventDone;
    public bool CallBack;
    public string MessageToQuest;
    public bool HideAfterShow;
}
