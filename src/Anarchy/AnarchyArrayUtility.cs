/// <summary>
/// Holds one shared empty float array for reuse.
/// </summary>
public static class AnarchyArrayUtility
{
    public static readonly float[] EmptyFloatArray = new float[0];
}
