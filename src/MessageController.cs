/*
 * Steps through an inspector list of tutorial messages, one index at a time. ShowMessage shows the
 * entry at CurrentTutorialStep through the briefing panel, places a marker above its target, sets
 * the mission's waited-for event and runs the entry's trigger event. A step ends through
 * EndTuttorialEvent, which is called by the end-timer coroutine, by TrySkipMessage or by mission
 * code; it removes the marker, advances the index and either shows the next entry or hides the
 * briefing. The timer field keeps the one end-timer coroutine, so a new step can cancel the
 * previous one. Instance is only set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageController : MonoBehaviour
{
    public BriefingLogic briefing;
    private GameObject MissionBriefingPanel;
    public bool StartMessage;
    public bool SendAnalytics;
    public TutorialMessage[] TutorialMessageList;
    [HideInInspector]
    public int CurrentTutorialStep = 0;

    public GameObject MarkerPrefab;
    private GameObject CurrentMarker;
    public AudioClip ShowMessageClip;

    private Coroutine timer;

    public AudioClip AddQuestSound;
    public UIAnimationTypewriter textTypeEffect;

    /// <summary>
    /// Step to return to right after a message marked CallBack is shown; -1 means no return is
    /// pending.
    /// </summary>
    [HideInInspector]
    public int CallBackMessageNumber = -1;

    // Singletone
    public static MessageController Instance { get; private set; }

void Start()
    {
        Instance = this;

        // The panel is taken from BriefingLogic and hidden at startup.
        MissionBriefingPanel = briefing.panel;
        MissionBriefingPanel.SetActive(false);

        if (StartMessage)
            ShowMessage();
    }

    /// <summary>
    /// byNumber jumps to a given step and callBackNumber stores where to return; -1 keeps the
    /// current value. Mission1_1.PlayerDead passes (37, CurrentTutorialStep - 1), so entry 37 is
    /// shown and, if it is marked CallBack, the previous step is shown right after.
    /// </summary>
    public void ShowMessage(int byNumber = -1, int callBackNumber = -1)
    {
        SingletonObject<SoundManager>.Instance.PlaySound(ShowMessageClip, Camera.main.transform, true, true, false);
        
        if (byNumber != -1)
            CurrentTutorialStep = byNumber;
        if (callBackNumber != -1)
            CallBackMessageNumber = callBackNumber;

        // Past the end of the list the sound still plays but nothing else happens.
        if (TutorialMessageList.Length <= CurrentTutorialStep)
            return;
        TutorialMessage CurTutorialMessage = TutorialMessageList[CurrentTutorialStep];

        // A skipped entry recurses to the next index; a run of skipped entries at the end stops at
        // the bounds check above.
        if (CurTutorialMessage.skip)
        {
            CurrentTutorialStep++;
            ShowMessage(CurrentTutorialStep, callBackNumber);
            return;
        }

        // MessageText is a localization key under the tutorial/ prefix, not the displayed text.
        string localizedText = I2.Loc.ScriptLocalization.Get("tutorial/" + CurTutorialMessage.MessageText);
        StartBriefing(CurTutorialMessage.type, localizedText);

        // This coroutine is not kept in timer, so StopCoroutine(timer) does not affect it.
        if (CurTutorialMessage.HideAfterShow)
            StartCoroutine(Hide(CurTutorialMessage, CurTutorialMessage.Timer));

        Transform tg = CurTutorialMessage.TargetGO;
        if (CurTutorialMessage.TargetGO != null)
        {
            // The marker is placed at height 200 over the target's x and z, whatever the target's
            // own height.
            Vector3 markPos = new Vector3(tg.position.x, 200, tg.position.z);
            
            // A per-message marker replaces MarkerPrefab itself, so later messages without their
            // own marker reuse it.
            if (CurTutorialMessage.Marker != null)
                MarkerPrefab = CurTutorialMessage.Marker;

            CurrentMarker = Instantiate(MarkerPrefab, markPos, Quaternion.identity);
        }

        Debug.Log(" CurrentTutorialStep = " + CurrentTutorialStep + "; CurTutorialMessage.EventDone = " + CurTutorialMessage.EventDone);
        // The step shown before may still have its timer running; it must not end this one.
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }
        // EventDone ends the step after 0.1 s; otherwise EndByTimer waits Timer seconds or one
        // second per ten characters, whichever is longer. Example: a 45-character text with Timer
        // 3 waits max(3, 4.5) = 4.5 s.
        if (CurTutorialMessage.EndByTimer || CurTutorialMessage.EventDone)
            if (CurTutorialMessage.EventDone)
            {
                TutorialQuestController.Instance.PanelForHide.SetActive(false);
                timer = StartCoroutine(WaitAndHide(0.1f));
            }
            else
            {
                float sumTime = Mathf.Max(CurTutorialMessage.Timer, localizedText.Length / 10f);
                timer = StartCoroutine(WaitAndHide(sumTime));
            }

        if (SendAnalytics)
        {
            Dictionary<string, object> ParametersList = new Dictionary<string, object>();
            ParametersList.Add("Version", Application.version);
            ParametersList.Add("Step", CurTutorialMessage.MessageText);
        }

        // An empty WaitingFor leaves the mission's current waited-for event unchanged.
        if (CurTutorialMessage.WaitingFor != string.Empty)
        {
            MissionEvents.instance.setWaitEvent(CurTutorialMessage.WaitingFor);
        }

        // Runs after the mission's waited-for event is set.
        CurTutorialMessage.triggerEvent.Invoke();

        // The stored step is cleared before the recursive call, so the return happens once instead
        // of repeating.
        if (CurTutorialMessage.CallBack && CallBackMessageNumber != -1)
        {
            CurrentTutorialStep = CallBackMessageNumber;
            CallBackMessageNumber = -1;
            ShowMessage(CurrentTutorialStep);
        }
    }

    /// <summary>
    /// ShowMessage keeps this in timer; when it finishes, the current step ends as if the player
    /// had skipped it.
    /// </summary>
    IEnumerator WaitAndHide(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        EndTuttorialEvent();
    }

    IEnumerator Hide(TutorialMessage CurTutorialMessage, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        
        // A non-empty MessageToQuest is typed into the quest panel, and the quest star shrinks
        // from 1.4x back to normal scale over 0.4 s.
        if (CurTutorialMessage.MessageToQuest != string.Empty)
        {
            // Play MessageToQuest
            if (AddQuestSound != null)
                SingletonObject<SoundManager>.Instance.PlayOneSound(AddQuestSound);
            TutorialQuestController.Instance.PanelForHide.SetActive(true);
            textTypeEffect.StartEffect(I2.Loc.ScriptLocalization.Get("tutorial/" + CurTutorialMessage.MessageToQuest));
            TutorialQuestController.Instance.QuestLeftPanelStar.transform.localScale = new Vector3(1.4f, 1.4f, 1);
            LeanTween.scale(TutorialQuestController.Instance.QuestLeftPanelStar.gameObject, new Vector3(1, 1, 1), 0.4f);
        }

        briefing.HideBriefingMessage(); 
    }

    /// <summary>
    /// Marks a step as done, so when ShowMessage reaches it the step ends after 0.1 s, and
    /// TrySkipMessage accepts it. An index past the end is only logged.
    /// </summary>
    public void SetEndByNumber(int number)
    {
        if (number < TutorialMessageList.Length)
            TutorialMessageList[number].EventDone = true;
        else
            Debug.Log("SetEndByNumber: number is out of range!");
    }

    /// <summary>
    /// Cancels the step's timer, removes its marker and advances CurrentTutorialStep. The next
    /// entry is shown only if the ended one has InvokeNext and the new index is in range; otherwise
    /// the briefing is hidden. Example: ending step 4 of a 10-entry list with InvokeNext set shows
    /// step 5.
    /// </summary>
    public void EndTuttorialEvent()
    {
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }
            
        HideMarker();

        CurrentTutorialStep++;
        // The first check guards the index of the ended step, which can already be past the end
        // when this runs after the last step.
        if (CurrentTutorialStep-1 < TutorialMessageList.Length && TutorialMessageList[CurrentTutorialStep-1].InvokeNext && CurrentTutorialStep < TutorialMessageList.Length)
            ShowMessage();
        else
            briefing.HideBriefingMessage();
    }

    public void StartBriefing(BriefingTypeEnum briefingType, string text, float time = -1f)
    {
        briefing.StartBriefing(briefingType, text, time);
    }

    public void HideMarker()
    {
        if (CurrentMarker != null)
            Destroy(CurrentMarker);
    }

    /// <summary>
    /// The player can close a message early only if its step ends by timer or is already marked
    /// done; steps that wait for a mission event ignore this.
    /// </summary>
    public void TrySkipMessage()
    {
        if (TutorialMessageList.Length > CurrentTutorialStep)
        {
            if (TutorialMessageList[CurrentTutorialStep].EndByTimer || TutorialMessageList[CurrentTutorialStep].EventDone)
                EndTuttorialEvent();
        }
    }
}
