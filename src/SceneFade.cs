using UnityEngine;

/// <summary>
/// Fades the widget on this object between clear and opaque. It starts clear; a finished fade-out
/// posts OnFadeOutDone, which the menus use to load the next scene.
/// </summary>
public class SceneFade : MonoBehaviour
{
    public float FadeTime = 0.5f;

    private UIWidget fader;
    private float fromAlpha, toAlpha, duration, elapsed;
    private bool fading;

    void Awake()
    {
        fader = GetComponent<UIWidget>();
        fader.alpha = 0.0f;
    }

    public void FadeIn() { FadeIn(FadeTime); }
    public void FadeIn(float time) { StartFade(1.0f, 0.0f, time); }
    public void FadeOut() { FadeOut(FadeTime); }
    public void FadeOut(float time) { StartFade(0.0f, 1.0f, time); }

    public void HideFade()
    {
        fading = false;
        fader.alpha = 0.0f;
    }

    void StartFade(float from, float to, float time)
    {
        fromAlpha = from;
        toAlpha = to;
        duration = time;
        elapsed = 0.0f;
        fader.alpha = from;
        fading = true;
    }

    void Update()
    {
        if (fading == false)
            return;

        elapsed += Time.deltaTime;
        float t = elapsed >= duration ? 1.0f : elapsed / duration;
        fader.alpha = fromAlpha + (toAlpha - fromAlpha) * t;
        if (t >= 1.0f)
        {
            fading = false;
            if (toAlpha > fromAlpha)
            {
                NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnFadeOutDone));
            }
        }
    }
}
