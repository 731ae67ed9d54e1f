using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen cover whose Image fades to opaque before a scene change, on unscaled time.
/// </summary>
public class FadeController : MonoBehaviour {
    public float Duration = 1f;

    private Image image;
    private bool fading;

    private void Start() {
        image = GetComponent<Image>();
    }

    private void Update() {
        if (!fading) {
            return;
        }

        var color = image.color;
        color.a = Mathf.Min(color.a + Time.unscaledDeltaTime / Duration, 1f);
        image.color = color;
    }

    public void BeginFadeOut() {
        fading = true;
    }
}
