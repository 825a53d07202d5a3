/*
 * Plays optional hover and click sounds through the shared sound manager, but only while sound is
 * enabled in settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	public const bool ADD_AUDIO_SOURCE = true;
	[Header("Audio effects")]
	public AudioClip OnClickAudio;
	public AudioClip OnPointedAudio;

	Button button;

	void Start()
	{
		button = GetComponent<Button>();
	}

	public void OnPointerEnter(PointerEventData evd)
	{
		if (!SingletonObject<Settings>.Instance.SoundEnabled)
		{
			return;
		}

		if (OnPointedAudio != null)
		{
			SingletonObject<SoundManager>.Instance.PlayOneSound(OnPointedAudio);
		}
	}

	public void OnPointerClick(PointerEventData evd)
	{
		if (!SingletonObject<Settings>.Instance.SoundEnabled)
		{
			return;
		}

		// A Button on this object, found in Start, silences clicks while it is not interactable.
		// Without one, clicks always play.
		if (button != null && !button.interactable)
		{
			return;
		}

		if (OnClickAudio != null)
		{
			SingletonObject<SoundManager>.Instance.PlayOneSound(OnClickAudio);
		}
	}
}
