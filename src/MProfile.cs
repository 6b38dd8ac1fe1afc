/*
 * Stores one star count per level number; setting the same level again overwrites its count.
 */
using System.Collections.Generic;

public class MProfile
{
    public int levels;
    public Dictionary<int, int> stars = new();
    public void setStars(int level, int count)
    {
        stars[level] = count;
    }
}
