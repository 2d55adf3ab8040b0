/*
 * ScriptableObject that lists TileMapObject entries and sorts them by masked type into elements,
 * grounds and enemies. Its static Instance is created or loaded on first access. The asset-bundle
 * interface methods add nothing: one returns an empty array and the other has an empty body.
 */
#region Using

using UnityEngine;

using System.Collections.Generic;

using RalroRo.Extensions;

#endregion

/// <summary>
/// The scriptable object class for holding references to TileMapObject base class
/// </summary>
[System.Serializable]
public class TileMapCollection : ScriptableObject, IAssetBundleCreator, IAssetBundlePrebuilder
{
    #region Subclass Methods

    #region IAssetBundleCreator

    public RalroRoBundleObject[] GetAssetBundleObjects(int bundleID)
    {
        // Returns an empty array, never null.
        return new RalroRoBundleObject[0];
    }

    #endregion

    #region IAssetbundlePrebuilder

    public void OnAssetbundlePrebuild(ref Dictionary<string, List<RalroRoBundleObject>> preProcessedAssets)
    {
    }

    #endregion

    #endregion
    #region Variables

    static TileMapCollection m_instance;

    #endregion

    #region References

    public List<TileMapObject> Objects = new List<TileMapObject>();

    #endregion

    #region Accessors

    /// <summary>
    /// Each accessor runs FindAll and returns a new list on every read, so cache the result before
    /// looping. Elements holds everything whose masked type is neither Ground nor Enemy.
    /// </summary>
    public List<TileMapObject> Elements	{ get { return Objects.FindAll(o => (o.Type & ElemType.Mask) != ElemType.Ground && (o.Type & ElemType.Mask) != ElemType.Enemy); } }
    public List<TileMapObject> Grounds	{ get { return Objects.FindAll(o => (o.Type & ElemType.Mask) == ElemType.Ground); } }
    public List<TileMapObject> Enemies	{ get { return Objects.FindAll(o => (o.Type & ElemType.Mask) == ElemType.Enemy); } }
    public static TileMapCollection Instance
	{
		get
		{
			// Loaded lazily. Assigning null through the setter makes the next read create or load
			// an instance again.
			if (m_instance == null)
				m_instance = ScriptableObjectHelper.CreateOrLoadInstance<TileMapCollection>(null);


			return m_instance;
		}
		set { m_instance = value; }
	}
    #endregion
}
