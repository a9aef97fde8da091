/*
 * Runs WWW downloads as coroutines on a Loom found in the scene, limits background work with a
 * shared slot counter, and hands actions back to Unity's main thread through a locked queue that
 * Update drains. The Download overloads differ only in how they report: one passes the raw WWW,
 * the other wraps the text or the error in a Result<string> via Handle. RunAsync and
 * QueueOnMainThread are static and may be called from any thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;


public class Loom : MonoBehaviour
{
    /// <summary>
    /// Handle fills the Result with either the response text and a null error, or a null value and
    /// the error text.
    /// </summary>
    public delegate void WWWCallback(Result<string> result);

	public static int maxThreads = 4;
	/// <summary>
	/// Number of slots held by queued or running actions; it is changed only through Interlocked.
	/// </summary>
	static int numThreads;

    static Loom instance;

    private int count;

	public static Loom Instance
	{
		get
		{
			if(instance == null)
			{
                // The lookup repeats until a Loom exists in the scene; until then Instance is null
                // and the Download calls fail on it.
                instance = GameObject.FindObjectOfType<Loom>();
			}
            return instance;
		}
	}

	public static void Download(string url,Action<WWW> callback,IEnumerable<KeyValuePair<string, string>> parameters = null)
	{
        Loom.Instance.StartCoroutine(Loom.Instance.DownloadIEnumerator(url, callback, parameters));
	}

    public static void Download(string url, IEnumerable<KeyValuePair<string, string>> parameters, WWWCallback callback)
    {
        Loom.Instance.StartCoroutine(Loom.Instance.DownloadIEnumerator(url, parameters, callback));
    }

    IEnumerator DownloadIEnumerator(string url, Action<WWW> callback, IEnumerable<KeyValuePair<string, string>> parameters = null)
    {
        WWWForm form = null;
        // A null sequence makes a plain request with new WWW(url); any non-null sequence, even an
        // empty one, builds a form and uses the form overload.
        if (parameters != null)
        {
            form = new WWWForm();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                form.AddField(parameter.Key, parameter.Value);
            }
        }
        WWW www = form == null ? new WWW(url) : new WWW(url, form);
        yield return www;
        callback.CallCallback(www);
    }

    IEnumerator DownloadIEnumerator(string url, IEnumerable<KeyValuePair<string, string>> parameters, WWWCallback callback)
    {
        WWWForm form = null;
        if (parameters != null)
        {
            form = new WWWForm();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                form.AddField(parameter.Key, parameter.Value);
            }
        }
        WWW www = form == null ? new WWW(url) : new WWW(url, form);
        yield return www;
        // If the request is not done but reports no error, Handle gets null text and an empty
        // error, so the callback receives a success whose value is null.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            Handle(null, www.error, callback);
        }
        else
        {
            Handle(www.text, www.error, callback);
        }
    }

    private static void Handle(string response, string error, WWWCallback callback)
    {
        // A null callback drops the result, and an error takes priority over the response.
        if (callback == null)
            return;
        if (!string.IsNullOrEmpty(error))
        {
            callback(new Result<string>(null, error));
            return;
        }
        callback(new Result<string>(response, null));
    }

    /// <summary>
    /// Shared between threads; every access except the Count check in Update is under a lock on the
    /// list itself.
    /// </summary>
    private static readonly List<Action> actions = new List<Action>();

    public static void QueueOnMainThread(Action action)
    {
        lock (actions)
        {
            actions.Add(action);
        }
    }

	public static Thread RunAsync(Action a)
	{
		// The slot is taken before the check, so concurrent callers can't exceed maxThreads.
		while (Interlocked.Increment(ref numThreads) > maxThreads)
		{
			// Gives the slot back and sleeps 1 ms before retrying, so the caller blocks until a
			// running action finishes.
			Interlocked.Decrement(ref numThreads);
			Thread.Sleep(1);
		}
		ThreadPool.QueueUserWorkItem(RunAction, a);
		return null;
	}

	private static void RunAction(object action)
	{
		try
		{
			((Action)action)();
		}
		finally
		{
			// Runs in finally, so a throwing action still frees its slot.
			Interlocked.Decrement(ref numThreads);
		}

	}

    void Update()
    {
        if (actions.Count > 0)
        {
            Action[] actionsToRun;
            lock (actions)
            {
                // The snapshot is copied and cleared under the lock so the actions run outside it;
                // anything queued while they run waits for the next frame.
                actionsToRun = actions.ToArray();
                actions.Clear();
            }
            foreach (var action in actionsToRun)
            {
                action();
            }
        }
    }
}
