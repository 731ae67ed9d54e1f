using UnityEngine;

/// <summary>
/// Music of the scene; its AudioSource's volume fades to zero on leaving, on unscaled time.
/// </summary>
public class BackgroundMusic : MonoBehaviour {
    public float FadeDuration = 1f;

    private AudioSource music;
    private bool fading;

    private void Start() {
        music = GetComponent<AudioSource>();
    }

    private void Update() {
        if (fading) {
            music.volume = Mathf.Max(music.volume - Time.unscaledDeltaTime / FadeDuration, 0f);
        }
    }

    public void FadeOut() {
        fading = true;
    }
}
