/*
 * Maps a fixed set of keys to display strings; a key missing from the table throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public static class Localization
{
    static Dictionary<string, string> texts = new()
    {
        { "win", "Level complete!" },
        { "lose", "Level failed" },
        { "pause", "Pause" }
    };
    public static string getText(string key)
    {
        return texts[key];
    }
}
