// Stand-in for the NGUI plug-in: widgets that hold their state, buttons, toggles, event delegates and
// tweens that move their value over time. Nothing is drawn; UICamera.Click is the host's tap.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public float alpha { get { return color.a; } set { color.a = value; } }
    /// <summary>
    /// An empty body in this stub. NGUI's MakePixelPerfect resizes the widget to its sprite's or
    /// texture's native size.
    /// </summary>
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float fillAmount = 1;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public State state;
    /// <summary>
    /// The instant flag is ignored and only the state is stored. NGUI's SetState also changes the
    /// button's colour.
    /// </summary>
    public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool current;

    /// <summary>A change runs onChange.</summary>
    public bool value
    {
        get { return current; }
        set
        {
            if (current != value)
            {
                current = value;
                EventDelegate.Execute(onChange);
            }
        }
    }

    void OnClick() { value = !value; }
}

public class EventDelegate
{
    public delegate void Callback();
    private readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }
    public static void Add(List<EventDelegate> list, Callback call) { list.Add(new EventDelegate(call)); }
    public static void Remove(List<EventDelegate> list, Callback call) { list.RemoveAll(d => d.callback == call); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            d.callback();
        }
    }
}

/// <summary>While enabled it moves from `from` to `to` over duration, then disables itself and runs onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float factor;

    public void PlayForward() { enabled = true; }

    public void ResetToBeginning()
    {
        factor = 0;
        Sample(0);
    }

    protected void Update()
    {
        // This stub plays once and linearly with no delay. NGUI's UITweener also honours its style
        // (loop, ping-pong), animation curve and delay.
        factor = Math.Min(1, factor + Time.deltaTime / duration);
        Sample(factor);
        if (factor >= 1)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from, to;
    protected override void Sample(float factor) { GetComponent<UIWidget>().alpha = from + (to - from) * factor; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}

public static class NGUITools
{
    public static void Destroy(UnityEngine.Object obj) { UnityEngine.Object.Destroy(obj); }
}

public static class UICamera
{
    public class MouseOrTouch
    {
        public GameObject current;
    }

    public static MouseOrTouch currentTouch;

    /// <summary>Host side: a tap on an active object whose collider is enabled.</summary>
    public static void Click(GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        if (go.activeInHierarchy && collider != null && collider.enabled)
        {
            currentTouch = new MouseOrTouch { current = go };
            go.SendMessage("OnClick");
        }
    }
}

/// <summary>Stand-in for retinaPro's helper, which re-sizes every widget under an object.</summary>
public class retinaProUtil
{
    public static readonly retinaProUtil sharedInstance = new retinaProUtil();

    public void refreshAllWidgetsPixelPerfect(GameObject root)
    {
        foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>())
        {
            widget.MakePixelPerfect();
        }
    }
}
