/*
 * Measures real elapsed time per frame, unaffected by Time.timeScale, and offers a wait coroutine
 * built on it. Subclasses that override Awake or Update must call the base versions to keep
 * DeltaTime correct.
 */
using System.Collections;
using UnityEngine;

public class TimeScaleIndependentUpdate : MonoBehaviour
{
    public bool shouldPauseWithGame = true; 
    public float DeltaTime { get; private set; }

    private float _previousTimeSinceStartup;
    
    protected virtual void Awake()
    {
        _previousTimeSinceStartup = Time.realtimeSinceStartup;
    }

    protected virtual void Update()
    {
        float timeSinceStartup = Time.realtimeSinceStartup;
        DeltaTime = timeSinceStartup - _previousTimeSinceStartup;
        _previousTimeSinceStartup = timeSinceStartup;

        if (DeltaTime < 0)
        {
            Debug.LogWarning(string.Format("Delta time was less than zero, discarding (delta time was {0})", DeltaTime));
            DeltaTime = 0;
        }

        // If the game is paused then freeze the delta time
        if (shouldPauseWithGame && GameModel.IsPaused)
        {
            // A zero delta also stalls TimeScaleIndependentWaitForSeconds, so its waits stretch
            // across pauses.
            DeltaTime = 0;
        }
    }

    public IEnumerator TimeScaleIndependentWaitForSeconds(float seconds)
    {
        float elapsedTime = 0f;

        while (elapsedTime < seconds)
        {
            yield return null;
            // Time is added after each yielded frame, so the wait ends on the first frame where
            // the sum reaches the target.
            elapsedTime += DeltaTime;
        }
    }
}
