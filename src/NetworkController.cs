using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a network operation under a timeout: exactly one of onFinished (the operation called back
/// in time) and onTimeout runs. With no operation it only checks the connection. With
/// showFeedback, a loading widget covers the top screen while the operation runs.
/// </summary>
public class NetworkController : Singleton<NetworkController>
{
    /// <param name="arg6">Always null at the callers; its meaning is not known and it is unused.</param>
    /// <param name="arg7">True or false at the callers; its meaning is not known and it is unused.</param>
    public void RunUnderTimeout(float timeoutSecs, Action<Action> operation, Action onFinished, Action onTimeout, bool showFeedback = true, object arg6 = null, bool arg7 = false, string debugName = null)
    {
        Action<Action<bool>> boolOperation = null;
        if (operation != null)
        {
            boolOperation = (Action<bool> onFinishedWrapper) => operation(() => onFinishedWrapper(true));
        }
        RunUnderTimeout<bool>(timeoutSecs, boolOperation, (bool result) => { if (onFinished != null) onFinished(); }, onTimeout, showFeedback, arg6, arg7, debugName);
    }

    public void RunUnderTimeout<T>(float timeoutSecs, Action<Action<T>> operation, Action<T> onFinished, Action onTimeout, bool showFeedback = true, object arg6 = null, bool arg7 = false, string debugName = null)
    {
        if (operation == null)
        {
            if (SMUtils.hasInternetConnection())
            {
                if (onFinished != null) onFinished(default(T));
            }
            else if (onTimeout != null)
            {
                onTimeout();
            }
            return;
        }

        bool done = false;
        LoadingWidget feedback = null;
        if (showFeedback && ScreenManager._ScreenStack.Count > 0)
        {
            feedback = ScreenManager.GetInstance().createLoadingWidget(ScreenManager.GetInstance().GetCurrentScreen().transform);
        }

        Action<T> onFinishedWrapper = (T result) =>
        {
            if (done) return;
            done = true;
            removeFeedback(feedback);
            if (onFinished != null) onFinished(result);
        };
        StartCoroutine(timeout(timeoutSecs, () =>
        {
            if (done) return;
            done = true;
            removeFeedback(feedback);
            Debug.Log("RunUnderTimeout timed out after " + timeoutSecs + "s: " + debugName);
            if (onTimeout != null) onTimeout();
        }));
        try
        {
            operation(onFinishedWrapper);
        }
        catch
        {
            // The caller handles the exception itself; the timeout must not run as well.
            done = true;
            removeFeedback(feedback);
            throw;
        }
    }

    private IEnumerator timeout(float timeoutSecs, Action onTimeout)
    {
        yield return new WaitForSeconds(timeoutSecs);
        onTimeout();
    }

    private void removeFeedback(LoadingWidget feedback)
    {
        if (feedback != null)
        {
            Destroy(feedback.gameObject);
        }
    }
}
