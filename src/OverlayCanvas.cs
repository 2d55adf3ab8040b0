/*
 * Builds and caches screen-space-overlay canvases, one per pair of sorting order and width flag,
 * by cloning an inactive prefab under this singleton. Get initialises the singleton and looks for
 * a cached entry. If none matches, it instantiates a canvas on the UI layer and sets its scaler to
 * a 1024x768 reference resolution that matches height or width.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Attributes;
using System.Collections.Generic;

/// <summary>
/// Cache entry: Width true means the scaler matches height (matchWidthOrHeight 1), false means
/// width.
/// </summary>
public class CanvasElement {
    public Canvas Canvas;
    public bool Width;
}

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "Canvases/OverlayCanvas")]
public class OverlayCanvas : RalroRoSingleton<OverlayCanvas> {
    public Canvas CanvasPrefab;

    /// <summary>
    /// Static list, cleared whenever a new singleton finishes init.
    /// </summary>
    private static List<CanvasElement> canvases = new List<CanvasElement>();

    public override void OnSingletonInitComplete() {
        base.OnSingletonInitComplete();
        SharedEventSystem.Init();
        canvases.Clear();
        // The prefab stays inactive as a template; only clones are shown.
        CanvasPrefab.gameObject.SetActive(false);
    }
    private static Canvas defaultCanvas;
    /// <summary>
    /// Cached canvas for sorting order 0 with the width flag set.
    /// </summary>
    public static Canvas DefaultCanvas {
        get {
            if (defaultCanvas == null) {
                defaultCanvas = Get(0, true);
            }

            return defaultCanvas;
        }
    }

    public static Canvas Get(int layer = 0, bool width = true) {

        Init();

        CanvasElement canvasElement;
        // A cache hit needs both the sorting order and the width flag to match.
        if (!canvases.TryGetValue((c) => { return c.Canvas.sortingOrder == layer && c.Width == width; }, out canvasElement)) {

            var go = Instantiate(Instance.CanvasPrefab.gameObject);
            go.layer = Layers.UI_LAYER;

            Canvas canvas = go.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.transform.SetParent(Instance.transform, true);
            canvas.sortingOrder = layer;
            go.SetActive(true);

            var camera = go.GetComponent<CanvasScaler>();
            camera.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            camera.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            camera.referenceResolution = new Vector2(1024, 768);
            camera.matchWidthOrHeight = width ? 1 : 0;

            // Re-enables the new canvas immediately after configuring its scaler.
            canvas.enabled = false;
            canvas.enabled = true;

            canvasElement = new CanvasElement {
                Canvas = canvas,
                Width = width
            };

            canvases.Add(canvasElement);
        }
        return canvasElement.Canvas;
    }
}
