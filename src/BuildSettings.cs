/*
 * Lists scene names in a fixed order as shared static data.
 */
using UnityEngine;

public class BuildSettings
{
    public static string[] Scenes = new string[]{"Startup", "Logo", "MainMenu", "PlayMenu", "Loading", "MarketMenu", "LevelSelector", "DeveloperTools", "Level1", "CutScene"};
}
