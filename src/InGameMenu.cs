/*
 * Runs the in-game pause and modal dialogs and saves a course's stars when it is cleared. Opening
 * a dialog first broadcasts its type, so dialogs such as CourseClearMenu show or hide themselves,
 * and then plays the shared show animation. On course clear it writes the earned achievement flags
 * and saves before opening the course-clear dialog. Exit and restart fade out the music and the
 * screen on real-time waits before changing scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class InGameMenu : MonoBehaviour {
    private SceneLoadingHelper sceneHelper;
    private MenuAnimationHelper animationHelper;

    private InGameStateManager inGameState;

    public bool IsOpen { get; private set; }
    private bool wasOpen = false;

    public void Start() {
        var menu = GameObject.FindGameObjectWithTag("HUD").transform.Find("Menu");
        // The HUD menu object is switched on here, and HideModalDialog below starts it hidden.
        menu.gameObject.SetActive(true);

        inGameState = FindObjectOfType<InGameStateManager>();

        animationHelper = new MenuAnimationHelper();
        sceneHelper = new SceneLoadingHelper();

        HideModalDialog();

        // Paired with the unsubscribe in OnDestroy.
        EventManager.GlobalEvents.OnCourseClear += GlobalEvents_OnCourseClear;
    }

    public void Update() {
        if (IsOpen && Input.GetButtonUp("Menu")) {
            // The first Menu release after ShowMenu is only recorded; a second release exits.
            if (!wasOpen) {
                wasOpen = true;
                return;
            }

            ExitToMainMenu();
        }
    }

    void OnDestroy() {
        // Null if Start never ran.
        if (animationHelper != null) {
            animationHelper.Dispose();
        }

        EventManager.GlobalEvents.OnCourseClear -= GlobalEvents_OnCourseClear;
    }

    public void ShowMenu() {
        wasOpen = false;

        IsOpen = true;
        ShowModalDialog(ModalDialogType.GamePaused);
    }

    public void HideMenu() {
        wasOpen = false;

        IsOpen = false;
        HideModalDialog();
    }

    public void ShowModalDialog(ModalDialogType dialog) {
        // The broadcast comes first so the listening dialogs set themselves up before the show
        // animation starts.
        EventManager.GlobalEvents.BroadCastModalDialogOpenedEvent(dialog);
        StartCoroutine(animationHelper.ShowModalDialog());
    }

    public void HideModalDialog() {
        StartCoroutine(animationHelper.HideModalDialog());
    }

    public void ExitToMainMenu() {
        FindObjectOfType<BackgroundMusic>().FadeOut();
        StartCoroutine(Exit());
    }

    public void RestartCourse() {
        FindObjectOfType<BackgroundMusic>().FadeOut();
        StartCoroutine(Restart());
    }

    private IEnumerator Restart() {
        // Allows 0.6 s for the music fade before the screen fade starts, then 1.33 s for the
        // screen fade before the scene restarts.
        yield return new WaitForSecondsRealtime(0.6f);
        FindObjectOfType<FadeController>().BeginFadeOut();

        yield return new WaitForSecondsRealtime(1.33f);
        yield return StartCoroutine(sceneHelper.RestartScene());
    }

    /// <summary>
    /// Fades the screen and then loads the course select scene.
    /// </summary>
    private IEnumerator Exit() {
        FindObjectOfType<FadeController>().BeginFadeOut();

        yield return new WaitForSecondsRealtime(1.33f);
        SceneManager.LoadScene("Scene-CourseSelect");
    }

    private void UpdateSaveState() {
        var sceneName = SceneManager.GetActiveScene().name;
        // Nothing is saved outside a scene named like a course.
        if (!GlobalConstants.Courses.CourseNameRegex.IsMatch(sceneName)) {
            return;
        }

        // "Scene-Course-2-3" gives "2-3", the id form that CourseInfoMenu and CourseList read.
        string levelId = SceneManager.GetActiveScene().name.Substring("Scene-Course-".Length);
        SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_CourseClear);

        var course = FindObjectOfType<CourseProperties>();

        // Uses the same rules as CourseClearMenu.IsStarFilled, so the dialog shows what is saved.
        // The second star is stored as Star_Collectibles whatever its kind.
        switch (course.SecondStar) {
            case StarOptions.Race:
                if (!inGameState.RockyFinished) {
                    SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_Collectibles);
                }
                break;

            case StarOptions.Luggage:
                if (inGameState.IsCarryingSuitcase) {
                    SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_Collectibles);
                }
                break;

            case StarOptions.Satellites:
                if (!inGameState.SatelliteDestroyed) {
                    SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_Collectibles);
                }
                break;

            default:
                if (inGameState.Collectibles == inGameState.CollectiblesTotal) {
                    SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_Collectibles);
                }
                break;
        }

        if (inGameState.Shots <= inGameState.Par) {
            SaveState.Current.UnlockAchievement(levelId, SaveState.Achievements.Star_TimeLimit);
        }

        // A single save after all unlocks.
        SaveState.Current.Save();
    }

    private void GlobalEvents_OnCourseClear() {
        // Saving happens before the broadcast in ShowModalDialog, while CourseClearMenu compares
        // against the flags it cached at scene start.
        UpdateSaveState();
        ShowModalDialog(ModalDialogType.CourseClear);
    }
}
