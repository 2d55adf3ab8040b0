/*
 * Pops score numbers up from a world position and lets them drift to the top of the screen while
 * fading. Fly sends positive values to fly (white, "+") and negative ones to drop (red, "-",
 * absolute value); zero shows nothing. Text objects come from a pooled stack, move in Update while
 * their anchor is below the top edge, and go back to the pool once they reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyingScoresGUI : RalroRoSingleton<FlyingScoresGUI>
{
    public Text Prefab;

    /// <summary>
    /// Idle texts ready for reuse. Start seeds it with the prefab itself, so the first score reuses
    /// the prefab rather than a clone.
    /// </summary>
    private Stack<FlyingText> UsableScores = new Stack<FlyingText>();
    private List<FlyingText> FlyingScores = new List<FlyingText>();

    public class FlyingText
    {
        public Text text;
        public Vector2 velocity;
        public Color color;
    }

    public override void Start()
    {
        base.Start();

        UsableScores.Push(
            new FlyingText()
            {
                text = this.Prefab,
            }
        );

        this.Prefab.gameObject.SetActive(false);
    }

    public static void Fly(int value, Vector3 pos)
    {
        if (value > 0)
            Instance.fly(value, pos);
        else if (value < 0)
            Instance.drop(-value, pos);
    }

    void fly(int value, Vector3 pos)
    {
        FlyingText ft = GetText();

        ft.text.text = "+" + value;

        ft.text.color = Color.white;
        ft.color = Color.white;

        // Projects the world point into viewport space and anchors the text there. The velocity
        // points at the top-right corner: a start at (0.3, 0.4) gives (0.7, 0.6) per second.
        Vector2 poss = Camera.main.WorldToViewportPoint(pos.SetZ(-Camera.main.transform.position.z));

        ft.velocity = Vector2.one - poss;

        ft.text.rectTransform.anchorMax = poss;
        ft.text.rectTransform.anchorMin = poss;

        ft.text.gameObject.SetActive(true);

        this.FlyingScores.Add(ft);
    }

    void drop(int value, Vector3 pos)
    {
        FlyingText ft = GetText();

        ft.text.text = "-" + value;

        ft.text.color = Color.red;
        ft.color = Color.red;

        Vector2 poss = Camera.main.WorldToViewportPoint(pos.SetZ(-Camera.main.transform.position.z));

        ft.velocity = Vector2.one - poss;

        ft.text.rectTransform.anchorMax = poss;
        ft.text.rectTransform.anchorMin = poss;

        ft.text.gameObject.SetActive(true);

        this.FlyingScores.Add(ft);
    }

    private FlyingText GetText()
    {
        if (this.UsableScores.Count > 0)
        {
            return this.UsableScores.Pop();
        }

        Text t = Instantiate<Text>(this.Prefab);
        t.rectTransform.SetParent(cachedTransform, false);
        return new FlyingText()
        {
            text = t,
        };
    }

    void Update()
    {
        for (int i = 0; i < this.FlyingScores.Count; i++)
        {
            Vector2 poss = this.FlyingScores[i].text.rectTransform.anchorMax;

            // Vertical speed stays at 1 minus the start height, so each text reaches the top edge
            // about one second after it appears. Alpha is four times the distance left to the top,
            // so fading starts only in the last quarter: at y 0.9 it is 0.4.
            if (poss.y < 1)
            {
                this.FlyingScores[i].velocity.x -= (1 - this.FlyingScores[i].velocity.x) * Time.deltaTime;

                poss += this.FlyingScores[i].velocity * Time.deltaTime;

                this.FlyingScores[i].text.rectTransform.anchorMax = poss;
                this.FlyingScores[i].text.rectTransform.anchorMin = poss;

                this.FlyingScores[i].text.color = this.FlyingScores[i].color.SetAlpha((1 - poss.y) * 4);
            }
            else
            {
                this.FlyingScores[i].text.gameObject.SetActive(false);
                this.UsableScores.Push(this.FlyingScores[i]);
                // Stepping i back keeps the element that slid into this slot from being skipped.
                this.FlyingScores.RemoveAt(i);
                i--;
            }
        }
    }
}
