/*
 * Lazily loads the project's cutscene list as a singleton asset, picks which cutscene should play
 * next, and assigns asset bundle IDs to cutscene images and audio. Scene selection looks for
 * after-level scenes first and, only when heading to "Level1", for before-level ones. Before
 * bundles are built, each image and audio clip is recorded in a shared dictionary keyed by GUID,
 * so assets used by several cutscenes end up with a single bundle ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class Cutscenes : ScriptableObject, IAssetBundleCreator, IAssetBundlePrebuilder
{
    static Cutscenes instance;
    public static Cutscenes Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<Cutscenes>();
            }
            return instance;
        }
    }

    public List<CutScene> Scenes;

    /// <summary>
    /// Returns the index into Scenes of the first cutscene that should play, or -1 if none does.
    /// </summary>
    public static int GetNeedToShowCutScene(string nextLevelName)
    {
        int showIndex = -1;
       
        showIndex = Instance.Scenes.FindIndex(p => p.NeedShow(CutSceneDependencyLevelShowType.AfterLevel));

        // A scene that is due after a completed level wins; before-level scenes are only checked
        // when the next level is named "Level1".
        if (showIndex < 0)
            if (nextLevelName == "Level1")
                showIndex = Instance.Scenes.FindIndex(p => p.NeedShow(CutSceneDependencyLevelShowType.BeforeLevel));

        return showIndex;
    }

    /// <summary>
    /// Reads scenes from the singleton rather than from this object, and collects only the images,
    /// in scene and element order.
    /// </summary>
    public RalroRoBundleObject[] GetAssetBundleObjects(int bundleID)
    {
        List<RalroRoBundleObject> bundle = new List<RalroRoBundleObject>();
        foreach (var cutScene in Instance.Scenes)
        {
            if (cutScene.BundleID == bundleID)
                foreach (var sceneElement in cutScene.Elements)
                {
                    bundle.Add(sceneElement.Image);
                }
        }
        return bundle.ToArray();
    }

    /// <summary>
    /// The dictionary is shared with other prebuilders and may already hold entries for the same
    /// GUIDs.
    /// </summary>
    public void OnAssetbundlePrebuild(ref Dictionary<string, List<RalroRoBundleObject>> preProcessedAssets)
    {
        foreach (var cutScene in Instance.Scenes)
        {
            foreach (var element in cutScene.Elements)
            {
                var elem = element;
                List<RalroRoBundleObject> val;
                if (preProcessedAssets.TryGetValue(element.Image.GUID, out val))
                {
                    // The negated Max yields the smallest existing bundle ID: for a cutscene in
                    // bundle 3 and existing entries in 5 and 2, -Max(-5, -2) is 2, Min(3, 2) is 2,
                    // and every entry is set to 2.
                    elem.Image.BundleID = Mathf.Min(cutScene.BundleID, -val.Max(t => -t.BundleID));
                    val.ForEach((t) => { t.BundleID = elem.Image.BundleID; });
                }
                else
                {
                    elem.Image.BundleID = cutScene.BundleID;
                    preProcessedAssets.Add(elem.Image.GUID, new List<RalroRoBundleObject>() { elem.Image });
                }

                // Only the first clip of the music item is used as the key, and the new ID
                // compares against the item's own current ID rather than the list.
                if (preProcessedAssets.TryGetValue(elem.Music.Item.AudioClips.bundleObjects[0].GUID, out val))
                {
                    elem.Music.Item.BundleID = Mathf.Min(cutScene.BundleID, elem.Music.Item.BundleID);
                    val.ForEach((t) => { t.BundleID = elem.Music.Item.BundleID; });
                }
                else
                {
                    elem.Music.Item.BundleID = cutScene.BundleID;
                    preProcessedAssets.Add(elem.Music.Item.AudioClips.bundleObjects[0].GUID, new List<RalroRoBundleObject>() { elem.Music.Item.AudioClips.bundleObjects[0] });
                }

                // Voice-over is optional; with no item, no voice-over entry is added.
                if (elem.VoiceOver.Item != null)
                {
                    if (preProcessedAssets.TryGetValue(elem.VoiceOver.Item.AudioClips.bundleObjects[0].GUID, out val))
                    {
                        elem.VoiceOver.Item.BundleID = Mathf.Min(cutScene.BundleID, elem.VoiceOver.Item.BundleID);
                        val.ForEach((t) => { t.BundleID = elem.VoiceOver.Item.BundleID; });
                    }
                    else
                    {
                        elem.VoiceOver.Item.BundleID = cutScene.BundleID;
                        preProcessedAssets.Add(elem.VoiceOver.Item.AudioClips.bundleObjects[0].GUID, new List<RalroRoBundleObject>() { elem.VoiceOver.Item.AudioClips.bundleObjects[0] });
                    }
                }
            }
        }
    }
}
