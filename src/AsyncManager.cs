using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static FIFO queue that runs one action at a time. The head runs once timeToWait unscaled
/// seconds have passed since the last finish, then blocks the queue until _AsyncActionFinished. All
/// state is static, so every instance's Update adds to the same timer.
/// </summary>
public class AsyncManager : MonoBehaviour {

    //Private variables
    private struct callParams {
        internal Action<int> action;
        internal int user;
        internal int param1;
    }
    /// <summary>
    /// Seconds between the end of one action and the start of the next.
    /// </summary>
    private const float timeToWait = 1.5f;
    private static float waitedTime = 0f;
    private static List<callParams> actionsList = new List<callParams>();
    public static bool waitingResponse = false;

    // Update is called once per frame
    void Update () {
        //Check if we are waiting for a response in order to send an action or not
        if (!waitingResponse)
        {
            UpdateWaitedTime();
            if (waitedTime >= timeToWait && actionsList.Count > 0)
            {
                // The head stays in the list while it runs, so _GetAchievementOpIndex can report
                // it.
                actionsList[0].action(actionsList[0].param1);
                waitingResponse = true;
            }
        }
    }

    //Signal that the action has finished
    public static void _AsyncActionFinished()
    {
        waitingResponse = false;
        waitedTime = 0f;

        // Must be called once for each started action. On an empty list, RemoveAt(0) throws
        // ArgumentOutOfRangeException.
        actionsList.RemoveAt(0);
    }

    //Increase the count of time waited
    public void UpdateWaitedTime()
    {
        // Unscaled time, so a timeScale of 0 does not stop the queue.
        waitedTime += Time.unscaledDeltaTime;
    }

    //Add an action to the asynchronous action list
    public static void _AddAsyncAction(Action<int> action, int user, int param1)
    {
        callParams parameter = new callParams();

        parameter.action = action;
        parameter.user = user;
        parameter.param1 = param1;

        actionsList.Add(parameter);
    }

    //Returns the achievement operation type being executed
    public static int _GetAchievementOpIndex()
    {
        if (actionsList.Count > 0)
            return actionsList[0].param1;

        // -1 means the queue is empty.
        return -1;
    }

    //Reset queue correctly
    public static void _ResetCalls()
    {
        // Only pending actions are removed; a running head stays until it finishes, and
        // waitingResponse and waitedTime keep their values.
        if (waitingResponse && actionsList.Count > 0)
            actionsList.RemoveRange(1, actionsList.Count - 1);
        else
            actionsList.Clear();
    }
}
