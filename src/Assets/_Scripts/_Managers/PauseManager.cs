/*
 * Pauses and resumes the game by reference count, keyed by caller ID. Each distinct ID adds one
 * hold. The first hold sets Time.timeScale to 0 and raises OnPause. Releasing the last hold sets
 * it back to 1 and raises OnUnPause. A repeated Pause with an ID already held is ignored, as is
 * UnPause with an ID that holds nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MelriRia;

public class PauseManager
{
    /// <summary>
    /// Created eagerly, so sharedManager never returns null.
    /// </summary>
    private static PauseManager _instance = new PauseManager();

    /// <summary>
    /// Caller IDs passed to Pause and UnPause; any other string works the same way.
    /// </summary>
    public const string PAUSE_CALLER_UNIRATE = "unirate";
    public const string PAUSE_CALLER_ONEXIT = "exit";
    public const string PAUSE_CALLER_CB = "chartboost";

    public event System.Action OnPause;
    public event System.Action OnUnPause;

    /// <summary>
    /// Moves in step with pausers, since both change only together.
    /// </summary>
    private int PauseCount = 0;
    private List<string> pausers = new List<string>();

    public bool isPaused { get; private set; }

    public static PauseManager sharedManager()
    {
        return _instance;
    }

    public void Pause(string pauserID)
    {
        // The lock makes the list, count and flag change as one step; event handlers also run
        // inside it.
        lock (this)
        {
            if (!pausers.Contains(pauserID))
            {
                pausers.Add(pauserID);
                PauseCount++;
                if (0 < PauseCount)
                {
                    if (!isPaused)
                    {
                        // isPaused is set after the OnPause handlers run, so a handler that reads
                        // it still sees false.
                        Time.timeScale = 0;
                        if (OnPause != null)
                            OnPause();
                        isPaused = true;
                    }
                }
            }
        }
    }

    public void UnPause(string pauserID)
    {
        lock (this)
        {
            if (pausers.Contains(pauserID))
            {
                // Example: Pause("unirate") then Pause("exit") gives a count of 2.
                // UnPause("unirate") leaves 1 and the game stays paused. UnPause("exit") reaches 0
                // and resumes.
                pausers.Remove(pauserID);
                PauseCount--;
                if (PauseCount <= 0)
                {
                    if (isPaused)
                    {
                        // Clamps the count at zero before resuming.
                        PauseCount = 0;
                        Time.timeScale = 1;
                        if (OnUnPause != null)
                            OnUnPause();
                        isPaused = false;
                    }
                }
            }
        }
    }
}
