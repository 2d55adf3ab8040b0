using System;
using UnityEngine;
using System.Collections.Generic;

//That is a rather crappy class for all the sprites that dependent on VarSet
//At the FUE game Manager, there is a part dedicated for the game manager to set those values
//due to that, that class is not generic :(
[Serializable]
public class OnOffSprite
{
    public Sprite On;
    public Sprite Off;
}

[Serializable]
public class Collectibles : ScriptableObject
{
    public enum GlobalCollectiblesEnum
    { 
        Star,
        Bugaboo,
        Chest
    }


    static Collectibles instance;
    public static Collectibles Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<Collectibles>();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Three entries, one for each GlobalCollectiblesEnum value in order.
    /// </summary>
    public OnOffSprite[] GlobalSprites = new OnOffSprite[3];
    [ListEnum(typeof (FieldTypes))]
    public List<OnOffSprite> CollectibleList = new List<OnOffSprite>();
}
