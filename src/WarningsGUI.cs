using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using RalroRo.Attributes;

[RalroRoSingleton(
    LoadFromPrefab=true,
    PrefabName="GUI/WarningGUI"
)]
public class WarningGUI : RalroRoSingleton<WarningGUI> {

    public Text text;
    public GameObjectPool buttons;

    /// <summary>
    /// Warnings shown while one is open wait here. Being a stack, the most recently queued warning
    /// is shown next.
    /// </summary>
    static Stack<Warning> stack = new Stack<Warning>();
    public override void OnSingletonInitComplete() {
        base.OnSingletonInitComplete();
        // worldPositionStays is false, so the dialog keeps its prefab local layout under the
        // overlay canvas.
        cachedTransform.SetParent(OverlayCanvas.Get().transform, false);
    }

    static bool isOpen;
    static Warning currentWarning;

    /// <summary>
    /// The dialog goes with its scene; a warning open or queued then goes with it, so the next
    /// scene's dialog starts closed.
    /// </summary>
    public override void OnDestroy() {
        base.OnDestroy();
        isOpen = false;
        currentWarning = null;
        stack.Clear();
    }

    public static void Show(Warning warning) {
        if (isOpen) {
            stack.Push(warning);
        } else {
            Instance.show(warning);
        }
    }

    void show(Warning warning) {
        cachedGameObject.SetActive(true);
        // The panel that the last hide switched off is shown before its buttons are filled.
        foreach (HerpElement herp in GetComponentsInChildren<HerpElement>(true)) {
            herp.show();
        }

        // The pool is sized to the button count before it is indexed below.
        buttons.Capacity = warning.buttons.Count;
        for (var i = 0; i < warning.buttons.Count; i++) {
            WarningButton wb = warning.buttons[i];
            buttons[i].GetComponentInChildren<Text>().text = wb.text;;
            // Pooled buttons are reused, so old handlers are removed before the new one is added.
            buttons[i].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            // wb is declared inside the loop, so each closure captures its own button.
            buttons[i].GetComponentInChildren<Button>().onClick.AddListener(()=> {
                if (wb.action != null) {
                   wb.action.Invoke();
                }
                hide(null);
            });
        }
        currentWarning = warning;
        // Lets the warning's owner close it with a message that shows for up to two seconds.
        currentWarning.closeAction = (s) => hide(s);
        text.text = warning.title;

        // Set last. While this is true, Show queues new warnings instead of showing them.
        isOpen = true;
    }

    void hide(string finishText) {
        StartCoroutine(hideCoroutine(finishText));
    }

    IEnumerator hideCoroutine(string finishText) {
        // A finish message replaces the title and removes the buttons. It then waits two seconds
        // or a click before closing.
        if (!String.IsNullOrEmpty(finishText)) {
            text.text = finishText;
            buttons.Capacity = 0; 
            yield return CoroutineHandler.WaitForSecondsOrClick(2);
        }

        HerpElement[] herps = GetComponentsInChildren<HerpElement>();
        foreach (HerpElement herp in herps) {
            herp.hide();
        }
        // Waits for every element's hide transition before showing the next warning or
        // deactivating.
        while (herps.Any( h => h.isTransforming )) {
            yield return null;
        }
        // The next queued warning reuses the open dialog, so isOpen stays true.
        if (stack.Count > 0) {
            Instance.show(stack.Pop());
        } else {
            cachedGameObject.SetActive(false);
            isOpen = false;
            currentWarning = null;
        }
    }
}


public class WarningButton {
    public string text;
    public Action action;
}

public class Warning {
    public List<WarningButton> buttons = new List<WarningButton>();
    public string title;
    public Action<string> closeAction;
    public Warning(string title) {
        this.title = title;
    }

    public void AddButton(string text, Action action) {
        buttons.Add(new WarningButton { text = text, action = action});
    }

    
}
