/*
 * Builds and caches canvases per sorting order and width flag, cloned from this singleton's
 * prefab, for use as default popup parents. Unlike the overlay version, it keeps the prefab's
 * render mode and scaler mode and only sets matchWidthOrHeight. It creates a shared event system
 * only when the scene has none, and it forces a canvas update after each new canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[RalroRoSingleton(DontDestroyOnLoad = false, LoadFromPrefab = true, PrefabName = "Canvases/ScreenSpaceCanvas")]
public class ScreenSpaceCanvas : RalroRoSingleton<ScreenSpaceCanvas> {
    public Canvas CanvasPrefab;

    private static List<CanvasElement> canvases = new List<CanvasElement>();

    public override void OnSingletonInitComplete() {
        base.OnSingletonInitComplete();
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        // A shared EventSystem is created only when the scene has none.
        if (!eventSystem) {
            SharedEventSystem.Init();  
        }
        

        canvases.Clear();
        CanvasPrefab.gameObject.SetActive(false);
    }

    private static Canvas defaultCanvas;
    /// <summary>
    /// Cached canvas for sorting order 1000 with the width flag set.
    /// </summary>
    public static Canvas DefaultCanvas{
        get {
            if (defaultCanvas == null) {
                defaultCanvas = Get(1000, true);
            }

            return defaultCanvas;
        }
    }

    public static Canvas Get(int layer = 1000, bool width = true) {
        
        Init();

        CanvasElement canvasElement;
        if (!canvases.TryGetValue((c) => { return c.Canvas.sortingOrder == layer && c.Width == width; }, out canvasElement)) {

            var go = Instantiate(Instance.CanvasPrefab.gameObject);
            Canvas canvas = go.GetComponent<Canvas>();
            canvas.sortingOrder = layer;
            canvas.transform.SetParent(Instance.transform, true);
            canvas.gameObject.SetActive(true);
            
            var camera = go.GetComponent<CanvasScaler>();
            // Width true matches height (1), false matches width (0); other scaler settings come
            // from the prefab.
            camera.matchWidthOrHeight = width ? 1 : 0;
            camera.enabled = false;
            camera.enabled = true;

            canvasElement = new CanvasElement {
                Canvas = canvas,
                Width = width
            };

            canvases.Add(canvasElement);
            // Refreshes canvas layout so a caller reading rect sizes right away gets current
            // values.
            Canvas.ForceUpdateCanvases();
        }
        return canvasElement.Canvas;
    }
}
