/*
 * Animates a gem's halo when that gem starts following the player. On the event it lerps the
 * halo's tint and scale outward over fadingTime and holds them. A delayed Invoke then switches
 * Update to lerp them back. Subscribing in Start and unsubscribing in OnDestroy keeps the static
 * event from calling a destroyed component.
 */
using UnityEngine;

public class GemCollectedEffect : MonoBehaviour
{
    public Transform gemHaloTransform;
    
    public Color FadeFromColor = Color.white;
    public Color FadeToColor = Color.black;
    
    public float ScaleTo = 2.0f;
    
    public float fadingTime = 0.25f;
    public float stayingTime = 0.05f;
    
    private bool fade;
    private bool fadeBack;
    private float fadeTime;

    void Start()
    {
        EnvironmentManager.GemStartedFollowingPlayerEvent += HandleGemStartedFollowingPlayerEvent;
    }

    void OnDestroy()
    {
        EnvironmentManager.GemStartedFollowingPlayerEvent -= HandleGemStartedFollowingPlayerEvent;
    }

    void HandleGemStartedFollowingPlayerEvent(GameObject g)
    {
        // The static event fires for every gem, so only this object's own event starts the effect.
        if (g != gameObject) return;

        fadeTime = 0f;
        fadeBack = false;
        fade = true;

        // Fade-back starts after fadingTime plus stayingTime, which is 0.3 s with the defaults.
        Invoke("StopCollectEffect", fadingTime + stayingTime);
    }

    void Update()
    {
        if (fade)
        {
            fadeTime += Time.deltaTime;
            
            // Lerp clamps t to 0..1, so once fadeTime passes fadingTime the color and scale stay
            // at their end values until fade-back begins.
            Color c = Color.Lerp(FadeFromColor, FadeToColor, fadeTime / fadingTime);
            Vector3 scale = Vector3.one * Mathf.Lerp(1f, ScaleTo, fadeTime / fadingTime);

            gemHaloTransform.renderer.material.SetColor("_TintColor", c);
            gemHaloTransform.localScale = scale;

        }

        // Fade-back keeps running every frame after it finishes. Because t stays clamped, it holds
        // FadeFromColor and a scale of 1.
        if (fadeBack)
        {
            fadeTime += Time.deltaTime;

            Color c = Color.Lerp(FadeToColor, FadeFromColor, fadeTime / fadingTime);
            Vector3 scale = Vector3.one * Mathf.Lerp(ScaleTo, 1f, fadeTime / fadingTime);

            gemHaloTransform.renderer.material.SetColor("_TintColor", c);
            gemHaloTransform.localScale = scale;
        }
    }

    void StopCollectEffect()
    {
        // Resets the timer so fade-back starts from t = 0.
        fadeTime = 0;
        fade = false;
        fadeBack = true;
    }
}
