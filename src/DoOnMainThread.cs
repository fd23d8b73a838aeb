using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Work queued from other threads is run here in Unity's Update, on the main thread.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public virtual void Update()
    {
        // Drains the whole queue each frame, including items added while draining.
        while (ExecuteOnMainThread.Count > 0)
            ExecuteOnMainThread.Dequeue().Invoke();
    }
}
