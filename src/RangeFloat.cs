using UnityEngine;

/// <summary>
/// A float span from min to max, read at a point between them, often the stage difficulty.
/// </summary>
[System.Serializable]
public class RangeFloat
{
    public float min;
    public float max;

    public RangeFloat()
    {
    }

    public RangeFloat(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// Inclusive at both ends.
    /// </summary>
    public bool IsBetween(float value)
    {
        return value >= min && value <= max;
    }

    /// <summary>
    /// t is clamped to 0..1: 0 gives min, 1 gives max.
    /// </summary>
    public float Lerp(float t)
    {
        return Mathf.Lerp(min, max, t);
    }

    public float LerpByGameDifficulty()
    {
        return Lerp(GameManager.instance.difficulty);
    }

    /// <summary>
    /// Goes from max at the lowest difficulty to min at the highest.
    /// </summary>
    public float LerpByGameDifficultyInverse()
    {
        return Lerp(GameManager.instance.difficultyInverse);
    }
}
