// Stand-in for outside code: the ad network SDK is not part of this project, and this is not the
// real thing. One rewarded ad that is requested, loads for LoadTime seconds, shows for ShowTime
// seconds and then completes with the reward. It has no thread of its own: its owner advances it
// with Tick(deltaTime) in game time.
using System;
using UnityEngine;

public class RewardedAd
{
    public const float LoadTime = 2f;
    public const float ShowTime = 3f;

    private enum State
    {
        Idle,
        Loading,
        Loaded,
        Showing
    }

    public event Action Loaded;
    public event Action Shown;
    public event Action Clicked;
    /// <summary>
    /// Raised when the video was watched to the end: the reward is earned.
    /// </summary>
    public event Action Completed;

    private State _state = State.Idle;
    private float _timer;

    public bool IsLoaded => _state == State.Loaded;
    public bool IsShowing => _state == State.Showing;

    /// <summary>
    /// Starts loading; ignored while an ad is already loading, loaded or showing.
    /// </summary>
    public void Request()
    {
        if (_state != State.Idle)
        {
            return;
        }
        _state = State.Loading;
        _timer = 0f;
        Debug.Log("ad network: rewarded ad requested");
    }

    /// <summary>
    /// Shows the loaded ad; ignored when none is loaded.
    /// </summary>
    public void Show()
    {
        if (_state != State.Loaded)
        {
            return;
        }
        _state = State.Showing;
        _timer = 0f;
        Debug.Log("ad network: rewarded ad shown");
        Shown?.Invoke();
    }

    /// <summary>
    /// The viewer clicks the ad while it shows: the hook a click comes through.
    /// </summary>
    public void Click()
    {
        if (_state != State.Showing)
        {
            return;
        }
        Debug.Log("ad network: rewarded ad clicked");
        Clicked?.Invoke();
    }

    public void Tick(float deltaTime)
    {
        if (_state == State.Loading)
        {
            _timer += deltaTime;
            if (_timer >= LoadTime)
            {
                _state = State.Loaded;
                Debug.Log("ad network: rewarded ad loaded");
                Loaded?.Invoke();
            }
        }
        else if (_state == State.Showing)
        {
            _timer += deltaTime;
            if (_timer >= ShowTime)
            {
                _state = State.Idle;
                Debug.Log("ad network: rewarded ad completed, reward earned");
                Completed?.Invoke();
            }
        }
    }
}
