using UnityEngine;

/// <summary>
/// Plays the game's sounds through its AudioSources; nothing plays while Settings.SoundEnabled is off.
/// </summary>
public class SoundManager : SingletonObject<SoundManager>
{
    public AudioSource oneShotSource;
    public AudioSource oneSource;
    public AudioSource musicSource;
    public AudioSource engineSource;

    public AudioClip mainMusic;
    public AudioClip engineClip;

    [Header("Engine pitch from standing to full speed")]
    public float engineMinPitch = 0.8f;
    public float engineMaxPitch = 1.4f;

    private bool SoundEnabled
    {
        get { return Settings.Instance == null || Settings.Instance.SoundEnabled; }
    }

    void Update()
    {
        // Turning sound off in the settings silences the looping sources at once.
        musicSource.mute = !SoundEnabled;
        engineSource.mute = !SoundEnabled;
    }

    public void PlayOneSound(AudioClip clip)
    {
        if (!SoundEnabled || clip == null) return;
        oneShotSource.PlayOneShot(clip);
    }

    /// <summary>Plays on its own source, cutting off the sound it played before.</summary>
    public void PlayOneSourceSound(AudioClip clip)
    {
        oneSource.Stop();
        if (!SoundEnabled || clip == null) return;
        oneSource.clip = clip;
        oneSource.Play();
    }

    /// <summary>
    /// Plays the clip on a new source under parent; a 2D sound is not placed in space. A non-looping
    /// sound removes its source when done when destroyAfterPlay is set.
    /// </summary>
    public void PlaySound(AudioClip clip, Transform parent, bool destroyAfterPlay, bool is2D, bool loop)
    {
        if (!SoundEnabled || clip == null) return;
        var go = new GameObject("Sound " + clip.name);
        go.transform.SetParent(parent, false);
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.spatialBlend = is2D ? 0f : 1f;
        source.Play();
        if (destroyAfterPlay && !loop) Destroy(go, clip.length);
    }

    public void PlayMain()
    {
        musicSource.clip = mainMusic;
        musicSource.loop = true;
        musicSource.mute = !SoundEnabled;
        musicSource.Play();
    }

    public void PlayShipEffect(ShipEffect effect)
    {
        engineSource.clip = engineClip;
        engineSource.loop = true;
        engineSource.pitch = engineMinPitch;
        engineSource.mute = !SoundEnabled;
        engineSource.Play();
    }

    /// <summary>Engine pitch follows the throttle, forward or back.</summary>
    public void setEngineSpeed(float speed, ShipEffect effect)
    {
        engineSource.pitch = Mathf.Lerp(engineMinPitch, engineMaxPitch, Mathf.Abs(speed));
    }

    public void StopEngine()
    {
        engineSource.Stop();
    }
}
