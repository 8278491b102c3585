/*
 * A one-shot timer advanced by its owner calling Step once per frame. While started, it adds
 * Time.deltaTime, and when the elapsed time reaches Duration it stops, resets and raises
 * TimerFired.
 */
using System;
using UnityEngine;

public class UpdateBasedTimer
{
    private float _duration;
    private float _elapsedTime;
    private bool _isEnabled;

    public event TimerFiredEventHandler TimerFired;

    public float Duration
    {
        get
        {
            return _duration;
        }
        set
        {
            _duration = value;
        }
    }

    public void Step()
    {
        if (!_isEnabled)
        {
            return;
        }

        _elapsedTime += Time.deltaTime;

        // A Duration of 0 or less fires on the first Step. Stopping before firing lets a handler
        // call StartTimer to rearm the timer from zero.
        if (_elapsedTime >= _duration)
        {
            StopTimer();
            OnTimerFired(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Does not reset the elapsed time; StopTimer is what zeroes it.
    /// </summary>
    public void StartTimer()
    {
        _isEnabled = true;
    }

    public void StopTimer()
    {
        _isEnabled = false;
        _elapsedTime = 0.0f;
    }

    protected void OnTimerFired(EventArgs args)
    {
        if (TimerFired != null)
        {
            TimerFired(this, args);
        }
    }
}
