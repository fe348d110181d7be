using UnityEngine;

/// <summary>
/// An int span from min to max, read at a point between them, often the stage difficulty.
/// </summary>
[System.Serializable]
public class RangeInt
{
    public int min;
    public int max;

    public RangeInt()
    {
    }

    public RangeInt(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// t is clamped to 0..1 and the result rounded: range 1 to 5 at 0.5 gives 3.
    /// </summary>
    public int Lerp(float t)
    {
        return Mathf.RoundToInt(Mathf.Lerp(min, max, t));
    }

    public int LerpByGameDifficulty()
    {
        return Lerp(GameManager.instance.difficulty);
    }
}
