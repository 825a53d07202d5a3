using System;
using UnityEngine;

/// <summary>
/// Calls its action every updateDelayInSeconds, checked when its owner calls Update.
/// </summary>
public class TimedUpdate
{
    public float updateDelayInSeconds;

    private readonly Action<TimedUpdate> action;
    private float nextUpdateTime;

    // The extra parameter keeps `delegate { }` bound to the Action<TimedUpdate> overload.
    public TimedUpdate(float updateDelayInSeconds, Action action, bool updateAtOnce = false)
        : this(updateDelayInSeconds, t => action())
    {
        if (updateAtOnce)
        {
            nextUpdateTime = Time.time;
        }
    }

    public TimedUpdate(float updateDelayInSeconds, Action<TimedUpdate> action)
    {
        this.updateDelayInSeconds = updateDelayInSeconds;
        this.action = action;
        nextUpdateTime = Time.time + updateDelayInSeconds;
    }

    public void Update()
    {
        if (Time.time >= nextUpdateTime)
        {
            nextUpdateTime = Time.time + updateDelayInSeconds;
            action(this);
        }
    }

    /// <summary>Holds the next call for the given seconds from now.</summary>
    public void DelayBy(float seconds)
    {
        nextUpdateTime = Time.time + seconds;
    }

    public void ResetTimerAndUpdate()
    {
        nextUpdateTime = Time.time + updateDelayInSeconds;
        action(this);
    }
}
