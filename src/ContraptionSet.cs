/*
 * Holds four object pools, one each for paths, saws, blades and blocks.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class ContraptionSet
{
    public ObjectPool<Path> paths;
    public ObjectPool<Saw> saws;
    public ObjectPool<Blade> blades;
    public ObjectPool<Block> blocks;

    public ContraptionSet()
    {
    }
}
