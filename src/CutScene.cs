using System;
using UnityEngine;
using System.Collections.Generic;
using Object = System.Object;

//this class is a little strange since the game at the first layout didnt intend the other maps than the first one
//to be played. some other fields turned out to have more levels than the first, so it is too add for the to make
//the next layouts cutscene friendly
[Serializable]
public class CutSceneDependency
{
    public bool Independent;
    public FieldTypes Field;
    public int Level;
    public CutSceneDependencyLevelShowType ShowType;
    public bool OverrideNextScene;
    public string OverridedSceneName;
    public FieldTypes OverridedField;
    public int OverridedLevel;
}
[Serializable]
public class CutScene
{
    public LanguageKey Name;
    public CutSceneDependency Dependency = new CutSceneDependency();
    public int BundleID;
    public List<CutSceneElement> Elements = new List<CutSceneElement>();
    public bool Credits;

    /// <summary>
    /// A cutscene that has already been seen is never shown again. An independent one shows
    /// whenever it has not been seen. Otherwise the ShowType must match: BeforeLevel needs the
    /// exact selected field and level, while AfterLevel needs that level to be completed.
    /// </summary>
    public bool NeedShow(CutSceneDependencyLevelShowType type)
    {
        if (BrisabexData.Instance.SeenCutScenes.Contains(Name.Key))
        {
            return false;
        }

        if (Dependency.Independent)
        {
            return true;
        }

        if (type == Dependency.ShowType)
        {
            switch (type)
            {
                case CutSceneDependencyLevelShowType.BeforeLevel:
                    return UserData.SelectedField == Dependency.Field &&
                           UserData.SelectedLevel == Dependency.Level;
                case CutSceneDependencyLevelShowType.AfterLevel:
                    return TileMapStates.GetTileMapState(Dependency.Field, Dependency.Level).IsCompleted;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlocked once the player's best progress reaches the dependency field and level. Fields are
    /// compared by their enum order.
    /// </summary>
    public bool Available
    {
        get
        {
            if (Dependency.Independent)
                return true;

            if (TileMapStates.BestField > Dependency.Field)
                return true;

            if (TileMapStates.BestField == Dependency.Field)
                return TileMapStates.BestLevel >= Dependency.Level;

            return false;
        }
    }
}

[Serializable]
public class CutSceneElement
{
    public LanguageKey Description;
    public RalroRoBundleObject Image = new RalroRoBundleObject();
    public SoundEntry Music;
    public SoundEntry VoiceOver;
    public bool RememberEffect;
    /// <summary>
    /// -1 is the default value.
    /// </summary>
    public float ItemUnlockShow = -1;

    public Texture2D ImageTexture { get { return Image.LoadAsset<Texture2D>(); } }
}
