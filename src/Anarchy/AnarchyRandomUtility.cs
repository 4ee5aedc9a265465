public static class AnarchyRandomUtility
{
    /// <summary>
    /// An integer from value - delta to value + delta, both inclusive.
    /// </summary>
    public static int RandomDelta(int value, int delta)
    {
        return UnityEngine.Random.Range(value - delta, value + delta + 1);
    }

    public static bool RandomBool()
    {
        return UnityEngine.Random.value < 0.5f;
    }

    /// <summary>
    /// The value off by up to ±(1 - accuracy) of itself: 0.75 gives 75% to 125% of it, and 1
    /// gives the value exactly.
    /// </summary>
    public static float ApproximateValue(float value, float accuracy)
    {
        float error = 1.0f - accuracy;
        return value * (1.0f + UnityEngine.Random.Range(-error, error));
    }
}
