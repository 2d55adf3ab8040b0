/*
 * Keeps one canvas across scene loads and sets it up as a world-space canvas on the UI layer,
 * drawn for the main camera at sorting order 10. Setup also initialises the shared event system
 * and adds a GraphicRaycaster so UI elements on the canvas can receive clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo.Extensions;
using RalroRo.Attributes;

[RalroRoSingleton(DontDestroyOnLoad = true)]
public class WorldSpaceCanvasGUI : RalroRoSingleton<WorldSpaceCanvasGUI> {

    public Canvas cachedCanvas;
    public GraphicRaycaster cachedGraphicRaycaster;

    public override void OnSingletonInitComplete ()
    {
        base.OnSingletonInitComplete ();

        cachedGameObject.layer = Layers.UI_LAYER;
        cachedCanvas = cachedGameObject.CastOrGetOrAddComponent<Canvas> ();
        cachedCanvas.renderMode = RenderMode.WorldSpace;
        cachedCanvas.sortingOrder = 10;
        cachedCanvas.planeDistance = 1;
        // The camera is read once at init; because the object persists across loads, a later
        // scene's main camera is not assigned here.
        cachedCanvas.worldCamera = Camera.main;
        SharedEventSystem.Init ();
        cachedGraphicRaycaster = cachedGameObject.AddComponent<GraphicRaycaster> ();

        Canvas.ForceUpdateCanvases ();
        cachedCanvas.enabled = false;
        cachedCanvas.enabled = true;
    }

}
