using System;

/// <summary>
/// Unseeded random numbers for effects that need not repeat.
/// </summary>
public static class NMRandom
{
    private static readonly NMSeededRandom _random = new NMSeededRandom();

    /// <summary>
    /// From min to max; int arguments still give a float.
    /// </summary>
    public static float Range(float min, float max)
    {
        return _random.Range(min, max);
    }

    /// <summary>
    /// From 0 to max - 1.
    /// </summary>
    public static int Int(int max)
    {
        return _random.Int(max);
    }

    /// <summary>
    /// From 0 up to max.
    /// </summary>
    public static float Float(float max)
    {
        return _random.Float(max);
    }

    /// <summary>
    /// -1 or 1.
    /// </summary>
    public static float PlusMin()
    {
        return _random.PlusMin();
    }
}

/// <summary>
/// Random numbers that repeat for the same seed.
/// </summary>
public class NMSeededRandom
{
    private Random _random;

    public NMSeededRandom()
    {
        this._random = new Random();
    }

    public NMSeededRandom(int seed)
    {
        this._random = new Random(seed);
    }

    /// <summary>
    /// From 0 to max - 1.
    /// </summary>
    public int Int(int max)
    {
        return this._random.Next(max);
    }

    /// <summary>
    /// From 0 up to 1.
    /// </summary>
    public float Float()
    {
        return (float)this._random.NextDouble();
    }

    public float Float(float max)
    {
        return this.Float() * max;
    }

    public float Range(float min, float max)
    {
        return min + this.Float() * (max - min);
    }

    /// <summary>
    /// -1 or 1, each half the time.
    /// </summary>
    public float PlusMin()
    {
        return this._random.Next(2) == 0 ? -1 : 1;
    }
}
