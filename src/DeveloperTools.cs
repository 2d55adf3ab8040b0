/*
 * Draws an in-game developer panel. Start builds a list style with a white hover background and
 * turns the panel on. OnGUI shows a scrollable box with an editable coin total and a button that
 * saves all storage and loads the PlayMenu scene. Ref<T> lets one object read and write a value
 * through a getter and setter pair.
 */
using RalroRo.Helpers;
using UnityEngine;

public class DeveloperTools : MonoBehaviour
{
    private const float height = 20f;
    private static bool logDisplay;
    private static Vector2 logScrollPosition;
    private static bool variableDisplay;
    private static Vector2 variableScrollPosition;
    private static bool ListOpen;
    private static int SelectedSetting;
    private static GUIStyle listStyle;

    private void Start()
    {
        listStyle = new GUIStyle();
        listStyle.normal.textColor = Color.white;
        var tex = new Texture2D(2, 2);
        var blocks = new[] { Color.white, Color.white, Color.white, Color.white };
        tex.SetPixels(blocks);
        tex.Apply();
        listStyle.hover.background = tex;
        listStyle.onHover.background = tex;
        listStyle.padding.left = listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 4;
        variableDisplay = true;
    }

    private void OnGUI()
    {
        if (!variableDisplay)
            return;

        // The panel spans nine tenths of the screen width using integer division; for example,
        // 1920 - 192 gives 1728 pixels.
        variableScrollPosition = GUILayout.BeginScrollView(variableScrollPosition, GUILayout.Width(Screen.width - (Screen.width / 10)), GUILayout.Height(Screen.height));
        GUI.Box(new Rect(0, 0, Screen.width - Screen.width / 10, Screen.height + variableScrollPosition.y), string.Empty);

        // Runs on every GUI event, writing the field's value back to UserData.TotalCoins each
        // time.
        UserData.TotalCoins = GUILayoutHelper.IntField(UserData.TotalCoins, "Coins");

        if (GUILayout.Button("Save and Back"))
        {
            StorageManager.SaveAll();
            SceneManager.LoadLevel("PlayMenu", true);
        }

        GUILayout.EndScrollView();
    }

    public sealed class Ref<T>
    {
        private readonly System.Func<T> getter;
        private readonly System.Action<T> setter;

        public Ref(System.Func<T> getter, System.Action<T> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public T Value
        {
            get { return getter(); }
            set { setter(value); }
        }
    }
}
