using System;
using System.Collections;
using UnityEngine;

public static class AnarchyGameUtility
{
    /// <summary>
    /// A coroutine that counts frame time only while the controller is not paused, then runs the
    /// action. It ends without running the action once the controller is cancelled.
    /// </summary>
    public static IEnumerator DelayActionForSecondsPausable(float seconds, Action action, IPausableActionController controller)
    {
        float elapsed = 0.0f;

        while (elapsed < seconds)
        {
            yield return null;

            if (controller.Cancel)
            {
                yield break;
            }

            if (!controller.Paused)
            {
                elapsed += Time.deltaTime;
            }
        }

        action();
    }

    public static GameObject CreateUtilityObject(string name, bool doNotDestroyOnLoad)
    {
        GameObject go = new GameObject(name);

        if (doNotDestroyOnLoad)
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        return go;
    }
}
