// Part of the stand-ins for the outside services (AWS, Facebook, OpenIAB, Unity Ads), shared by them: what
// their SDKs do to hand an answer back to the game, running it on the main thread on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MainThread : MonoBehaviour
{
    private static MainThread s_Instance;
    private static readonly List<Action> s_Queue = new List<Action>();

    public static void Post(Action callback)
    {
        s_Queue.Add(callback);
        if (s_Instance == null)
        {
            GameObject go = new GameObject("MainThread");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<MainThread>();
        }
    }

    private void Update()
    {
        // Callbacks posted while these run wait for the next frame.
        int count = s_Queue.Count;
        for (int i = 0; i < count && s_Queue.Count > 0; i++)
        {
            Action callback = s_Queue[0];
            s_Queue.RemoveAt(0);
            callback();
        }
    }
}
