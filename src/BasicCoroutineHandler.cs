using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs small timed callbacks for code that has no MonoBehaviour of its own (or should not own the
/// coroutine). Every call starts a coroutine on this handler.
/// </summary>
public class BasicCoroutineHandler : MonoBehaviour
{
    public static BasicCoroutineHandler Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void WaitForEndOfFrame(Action action)
    {
        StartCoroutine(WaitForEndOfFrameRoutine(action));
    }

    public void WaitForSeconds(float seconds, Action action)
    {
        StartCoroutine(WaitForSecondsRoutine(seconds, action));
    }

    public void WaitUntil(Func<bool> predicate, Action action)
    {
        StartCoroutine(WaitUntilRoutine(predicate, action));
    }

    /// <summary>
    /// Calls onUpdate once a frame with the elapsed time, the last call with exactly seconds, then
    /// onComplete. With seconds of 0 or less onUpdate is not called at all.
    /// </summary>
    public void UpdateForSeconds(float seconds, Action<float> onUpdate, Action onComplete = null)
    {
        StartCoroutine(UpdateForSecondsRoutine(seconds, onUpdate, onComplete));
    }

    private IEnumerator WaitForEndOfFrameRoutine(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    private IEnumerator WaitForSecondsRoutine(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private IEnumerator WaitUntilRoutine(Func<bool> predicate, Action action)
    {
        yield return new WaitUntil(predicate);
        action();
    }

    private IEnumerator UpdateForSecondsRoutine(float seconds, Action<float> onUpdate, Action onComplete)
    {
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed = Mathf.Min(elapsed + Time.deltaTime, seconds);
            onUpdate(elapsed);
        }
        onComplete?.Invoke();
    }
}
