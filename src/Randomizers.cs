/// <summary>
/// Swaps each slot i, from the end down, with a random j in 0..i; Range excludes i+1. Arrays
/// shorter than two stay as they are.
/// </summary>
public static class Randomizers
{
    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = array[i];
            array[i] = array[j];
            array[j] = item;
        }
    }
}
