using UnityEngine;

public static class AnarchyMathUtility
{
    /// <summary>
    /// Clamps to 0..1, and gives exactly 0 or 1 for values approximately equal to them.
    /// </summary>
    public static float ClampApprox01(float value)
    {
        if (value <= 0.0f || Mathf.Approximately(value, 0.0f))
        {
            return 0.0f;
        }

        if (value >= 1.0f || Mathf.Approximately(value, 1.0f))
        {
            return 1.0f;
        }

        return value;
    }
}
