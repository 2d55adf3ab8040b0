/*
 * Maps item IDs to their sprites and textures through a ScriptableObject loaded once into a static
 * instance. GetSprite looks a sprite up by ID through a dictionary built lazily from ItemTextures
 * and returns null for unknown IDs. BugabooTextures is kept as a serialized list and is not
 * indexed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class StoreImages : ScriptableObject
{
    public List<ItemTexture> ItemTextures = new List<ItemTexture>();
    public List<BugabooTexture> BugabooTextures = new List<BugabooTexture>();

    private Dictionary<int, ItemTexture> m_itemTexturesDictionary;
    private Dictionary<int, ItemTexture> itemTexturesDictionary
    {
        get
        {
            if(m_itemTexturesDictionary == null)
            {
                // Built once on first lookup. ToDictionary throws if two entries share an ID, and
                // later edits to ItemTextures are not reflected.
                m_itemTexturesDictionary = ItemTextures.ToDictionary(i => i.ID);
            }

            return m_itemTexturesDictionary;
        }
    }

    [Serializable]
    public class ItemTexture
    {
        public int ID;
        public Sprite Sprite;
        public Texture2D Texture;
    }

    [Serializable]
    public class BugabooTexture
    {
        public int ID;
        public Sprite Sprite;
    }

    static StoreImages instance;
    public static StoreImages Instance
    {
        get
        {
            if (!instance)
            {
                instance = ScriptableObjectHelper.CreateOrLoadInstance<StoreImages>();
            }

            return instance;
        }

    }

    public static Sprite GetSprite(int iD)
    {
        ItemTexture texture;

        if (!Instance.itemTexturesDictionary.TryGetValue(iD, out texture))
        {
            return null;
        }

        return texture.Sprite;
    }
}
