/*
 * Handles the course select screen's Menu button and scene changes. Exiting or starting a course
 * fades out, waits 1.5 real-time seconds, then loads the target scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CourseSelectMenu : MonoBehaviour {
    /// <summary>
    /// Set by CourseInfoMenu when it closes, so one Menu release is swallowed.
    /// </summary>
    public bool WasCourseInfoOpen { get; set; }

    public AudioClip UnlockChapterSfx;
    public AudioClip RevealPathSfx;

    public void Start() {
    }

    public void Update() {
        if (Input.GetButtonUp("Menu")) {
            if (WasCourseInfoOpen) {
                WasCourseInfoOpen = false;
                return;
            }

            // Don't trigger the menu button if the course info is open.
            var courseInfo = FindObjectOfType<CourseInfoMenu>();
            if (!courseInfo.IsOpen) {
                ExitToMainMenu();
            }
        }
    }

    public void ExitToMainMenu() {
        FindObjectOfType<FadeController>().BeginFadeOut();
        StartCoroutine(Exiting());
    }

    public void StartGame(int chapter, int level) {
        FindObjectOfType<FadeController>().BeginFadeOut();
        StartCoroutine(Starting(chapter, level));
    }

    private IEnumerator Starting(int chapter, int level) {
        FindObjectOfType<FadeController>().BeginFadeOut();
        yield return new WaitForSecondsRealtime(1.5f);
        // Chapter 2, level 4 loads "Scene-Course-2-4".
        SceneManager.LoadScene("Scene-Course-" + chapter + "-" + level);
    }

    private IEnumerator Exiting() {
        FindObjectOfType<FadeController>().BeginFadeOut();
        yield return new WaitForSecondsRealtime(1.5f);
        SceneManager.LoadScene("Scene-MainMenu");
    }
}
