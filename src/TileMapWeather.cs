/*
 * Turns weather particle systems on by flag and drives cloud spawning for the current map.
 * InitializeWeather fills the pool with clouds. InitClouds then starts two coroutines: a one-time
 * prewarm that spreads clouds across the camera view, and an endless loop that emits clouds at the
 * view's top corner. Each cloud is started moving in a random direction taken from the map.
 */
using UnityEngine;
using System;
using System.Collections;

public class TileMapWeather : RalroRoSingleton<TileMapWeather>
{
    [Flags]
    public enum WeatherTypes
    {
        Pernye = 1,
        Hay = 2,
        Leaf = 4,
        SwampSmoke = 8,
        WastlelandSmoke = 16
    }
    
    [EnumList(typeof(WeatherTypes))]
    public ParticleSystemList WeatherSystems;
    
    static WeatherTypes CurrentWeather;
    
    public static void SetWeather(WeatherTypes wt)
    {
        CurrentWeather = wt;
        for (int idx = 0; idx < Instance.WeatherSystems.Count; idx++)
        {
            // Entry idx is on when bit idx of the flags is set, so WeatherSystems must be ordered
            // by bit. For Hay | SwampSmoke = 10, entries 1 and 3 turn on and all others turn off.
            if (((int)CurrentWeather & (int)Mathf.Pow(2, idx)) == (int)Mathf.Pow(2, idx))
            {
                Instance.WeatherSystems[idx].gameObject.SetActive(true);
            }
            else
            {
                Instance.WeatherSystems[idx].gameObject.SetActive(false);
            }
        }
    }
    
    IEnumerator CloudPreloadEnumerator;
    
    public static void InitClouds()
    {
        if (GameControl.CurrentMap.Clouds == null)
        {
            return;
        }
        
        // Stopping any running copy before restarting keeps at most one preload and one emission
        // loop alive when InitClouds is called again.
        if (Instance.CloudPreloadEnumerator != null)
        {
            Instance.StopCoroutine(Instance.CloudPreloadEnumerator);
        }
        
        Instance.StartCoroutine(Instance.CloudPreloadEnumerator = Instance.CloudPreload());
        
        if (Instance.CloudEmissionEnumerator != null)
        {
            Instance.StopCoroutine(Instance.CloudEmissionEnumerator);
        }
        
        Instance.StartCoroutine(Instance.CloudEmissionEnumerator = Instance.CloudEmission());
    }
    
    IEnumerator CloudPreload()
    {
        yield return new WaitForEndOfFrame();
        
        // Clouds are spaced by idx/cnt, so a count of 4 places them at 0, 0.25, 0.5 and 0.75 of
        // the way between the corners' x. Each y is a random fraction within CloudTopRegion.
        for (int idx = 0, cnt = GameControl.CurrentMap.CloudPrewarmCount; idx < cnt; idx++)
        {
            var z = GameControl.CurrentMap.CloudZ.Random();
            var _bottom = MainCamera.BottomAtZ(z);
            var _top = MainCamera.TopAtZ(z);
            var toCreate = new Vector3(0, 0, z);
            toCreate.x = Mathf.Lerp(_bottom.x, _top.x, idx / (float)cnt);
            toCreate.y = Mathf.Lerp(_bottom.y, _top.y, UnityEngine.Random.Range(GameControl.CurrentMap.CloudTopRegion.x, GameControl.CurrentMap.CloudTopRegion.y));
            
            // The cast below requires the Clouds prefab's behaviour to be a MiddleGroundCloud.
            var cloud = TileMapPool.InstantiateElement(GameControl.CurrentMap.Clouds, toCreate);
            ((MiddleGroundCloud)cloud.RalroRo).StartMove(GameControl.CurrentMap.CloudDirection.GetRandom());
        }
    }
    
    IEnumerator CloudEmission()
    {
        while (true)
        {
            float t = 0;
            float startPosition = Player.Instance.cachedTransform.position.x;
            float delta = 0;
            // The wait shrinks by a tenth of the player's x travel in this cycle: with a rate of 5
            // and 20 units moved, a cloud comes after about 3 seconds.
            while (t < GameControl.CurrentMap.CloudEmissionRate - delta)
            {
                delta = (Player.Instance.cachedTransform.position.x - startPosition) / 10;
                t += Time.deltaTime;
                yield return null;
            }
            
            EmitCloud();
        }
    }
    
    static void EmitCloud()
    {
        if (GameControl.CurrentMap.Clouds == null)
        {
            return;
        }
        
        var z = GameControl.CurrentMap.CloudZ.Random();
        var _bottom = MainCamera.BottomAtZ(z);
        var _top = MainCamera.TopAtZ(z);
        var toCreate = new Vector3(0, 0, z);
        // Emitted clouds enter at the top corner's x, while the prewarm fills the whole span.
        toCreate.x = _top.x;
        toCreate.y = Mathf.Lerp(_bottom.y, _top.y, UnityEngine.Random.Range(GameControl.CurrentMap.CloudTopRegion.x, GameControl.CurrentMap.CloudTopRegion.y));
        
        var cloud = TileMapPool.InstantiateElement(GameControl.CurrentMap.Clouds, toCreate);
        
        ((MiddleGroundCloud)cloud.RalroRo).StartMove(GameControl.CurrentMap.CloudDirection.GetRandom());
    }
    
    internal static void InitializeWeather()
    {
        if (GameControl.CurrentMap.Clouds == null)
        {
            return;
        }
        
        // Preloads three pooled clouds per prewarm cloud, so a prewarm count of 5 preloads 15.
        TileMapPool.PreloadElement(GameControl.CurrentMap.Clouds, GameControl.CurrentMap.CloudPrewarmCount * 3);
    }
    
    IEnumerator CloudEmissionEnumerator;
}
