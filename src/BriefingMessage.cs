/*
 * Inspector data for one briefing: type, text variants, trigger event.
 */
using UnityEngine;
using UnityEngine.Events;

public class BriefingMessage : MonoBehaviour {

    public BriefingTypeEnum type;
    public string[] textVariants;
    public UnityEvent triggerEvent;
}
