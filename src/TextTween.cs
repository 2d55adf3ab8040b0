/*
 * Tween that counts a UI Text between two integers, writing func's text for the eased value on
 * each step. Start fills a fresh struct with a fixed two-second unscaled duration and hands it to
 * the runner, creating one when the ref is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public struct TextTween : ITweenValue
{
    private float m_Duration;    
    private bool m_IgnoreTimeScale;
    public Func<int, string> func;
    

    public float duration 
    {
        get
        {
            return m_Duration;
        }
        set
        {
            m_Duration = value;
        }
    }

    public bool ignoreTimeScale 
    {
        get
        {
            return m_IgnoreTimeScale;
        }
        set
        {
            m_IgnoreTimeScale = value;
        }
    }
    
    public Text target;
    public int fromTarget;
    public int toTarget;

    int current;
    public void TweenValue(float floatPercentage)
    {
        if (!ValidTarget())
            return;

        // SmoothStep eases in and out and the cast truncates: from 0 to 100 at 0.25 gives 15.625,
        // shown as 15.
        current = (int)Mathf.SmoothStep(fromTarget, toTarget, floatPercentage);

        target.text = func(current);
    }

    public bool ValidTarget()
    {
        // Unity's overloaded null check also skips steps after the Text is destroyed.
        return target != null;
    }

    public void Finished()
    {

    }

    public static void Start(RalroRoBehaviour mono, ref TweenRunner<TextTween> tweenRunner, Text text, Func<int, string> func,int from, int to)
    {
        if (tweenRunner == null)
            tweenRunner = new TweenRunner<TextTween>();

        var helper = new TextTween();

        helper.fromTarget = from;
        helper.toTarget = to;
        helper.func = func;
        helper.duration = 2.0f;
        helper.ignoreTimeScale = true;
        helper.target = text;
        tweenRunner.Init(mono);
        tweenRunner.StartTween(helper);
    }
}
