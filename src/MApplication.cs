using UnityEngine;

public class MApplication
{
    public static MApplication instance = new MApplication();
    public int currentLevel;
    // The world area the camera shows.
    public Rect worldViewArea = new Rect(-6.4f, -3.6f, 12.8f, 7.2f);
    public bool pause;
    public MProfile profile = new MProfile();
}
