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
        // Drains the whole queue each frame, including items added while draining. Other threads
        // add to it, so it is read under its lock and each item runs outside it.
        while (true)
        {
            Action work;
            lock (ExecuteOnMainThread)
            {
                if (ExecuteOnMainThread.Count == 0)
                    break;
                work = ExecuteOnMainThread.Dequeue();
            }
            work.Invoke();
        }
    }
}
