using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scales the HUD's Menu in and out on unscaled time, pausing the game while it is shown.
/// </summary>
public class MenuAnimationHelper : IDisposable {
    private const float Duration = 0.25f;

    public IEnumerator ShowModalDialog() {
        Time.timeScale = 0f;
        return ScaleMenu(Vector3.one);
    }

    public IEnumerator HideModalDialog() {
        Time.timeScale = 1f;
        return ScaleMenu(Vector3.zero);
    }

    /// <summary>
    /// Resumes time, so a scene left from the menu does not stay paused.
    /// </summary>
    public void Dispose() {
        Time.timeScale = 1f;
    }

    private IEnumerator ScaleMenu(Vector3 target) {
        var menu = GameObject.FindGameObjectWithTag("HUD").transform.Find("Menu");
        var start = menu.localScale;

        for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime / Duration) {
            menu.localScale = Vector3.Lerp(start, target, t);
            yield return null;
        }

        menu.localScale = target;
    }
}
