/*
 * Shows the course-clear dialog with its three stars. In Start it subscribes to modal-dialog
 * broadcasts. Any other dialog type hides it by scaling it to zero, while the course-clear type
 * sets the second-star icon and title, shows the dialog and starts ShowStars. ShowStars first
 * draws the stars saved before this run, waits, then fills each star earned now one by one with
 * sound and effects, and ends with a stamp animation. IsStarFilled judges the current run from
 * InGameStateManager, and IsStarPreviouslyEarned reads the flags cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class CourseClearMenu : MonoBehaviour {
    public Sprite EmptyStar;
    public Sprite FilledStar;

    public Sprite CandyIcon;
    public Sprite SuitcaseIcon;
    public Sprite AstronautIcon;
    public Sprite RaceIcon;
    public Sprite SatelliteIcon;

    public Color OldStarColor;
    public Color NewStarColor;

    public Image SecondStarIcon;

    public GameObject[] StarEffects;

    public AudioClip[] StarSounds;

    /// <summary>
    /// True only between a course-clear broadcast and the next broadcast of another dialog type.
    /// </summary>
    public bool IsOpen { get; private set; }

    private InGameStateManager state;
    private AudioSource playerAudio;
    /// <summary>
    /// Cached in Start, before InGameMenu's course-clear handler unlocks this run's stars, so the
    /// first pass of ShowStars reflects earlier progress only.
    /// </summary>
    private SaveState.Achievements previouslyEarned;

    private void Start() {
        var course = FindObjectOfType<CourseProperties>();
        previouslyEarned = SaveState.Current.GetAchievements(course.CourseId);
        state = FindObjectOfType<InGameStateManager>();
        playerAudio = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();

        EventManager.GlobalEvents.OnModalDialogOpened += GlobalEvents_OnModalDialogOpened;
    }

    private void OnDestroy() {
        // Unsubscribes so the global event no longer calls into this destroyed component.
        EventManager.GlobalEvents.OnModalDialogOpened -= GlobalEvents_OnModalDialogOpened;
    }

    private void GlobalEvents_OnModalDialogOpened(ModalDialogType dialog) {
        // Scaling to zero hides the dialog but keeps the object active, so this handler stays
        // subscribed for the next broadcast.
        if (dialog != ModalDialogType.CourseClear) {
            IsOpen = false;
            this.transform.localScale = Vector3.zero;
            return;
        }

        var course = FindObjectOfType<CourseProperties>();
        IsOpen = true;

        // The icon follows the course's second-star kind, and any kind without its own case falls
        // back to the candy icon.
        switch (course.SecondStar) {
            case StarOptions.Race:
                SecondStarIcon.sprite = RaceIcon;
                break;
            case StarOptions.Luggage:
                SecondStarIcon.sprite = SuitcaseIcon;
                break;
            case StarOptions.Satellites:
                SecondStarIcon.sprite = SatelliteIcon;
                break;
            case StarOptions.Astronauts:
                SecondStarIcon.sprite = AstronautIcon;
                break;
            default:
                SecondStarIcon.sprite = CandyIcon;
                break;
        }

        var textManager = FindObjectOfType<TextAssetManager>();
        transform.Find("Title").GetComponent<Text>().text = textManager.GetString("course_clear");

        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;
        StartCoroutine(ShowStars(course.SecondStar));
    }

    private IEnumerator ShowStars(StarOptions secondStar) {
        var stars = this.transform.Find("Stars");

        // Counts the stars earned in this run; it is used only to pick the first star sound.
        int starCount = 0;

        // First fill already filled stars so player can see progress from before.
        foreach (Transform star in stars) {
            starCount += IsStarFilled(secondStar, star) ? 1 : 0;

            var starImage = star.Find("Star").GetComponent<Image>();
            if (IsStarPreviouslyEarned(previouslyEarned, star)) {
                starImage.sprite = FilledStar;
                starImage.color = OldStarColor;
            } else {
                starImage.sprite = EmptyStar;
            }
        }

        // Realtime waits ignore Time.timeScale, so the sequence plays even if the game is frozen
        // behind the dialog.
        yield return new WaitForSecondsRealtime(1.0f);

        // Then fill stars that were earned to show progress for the player.
        int soundIndex = 3 - starCount;

        // soundIndex starts at 3 minus the earned count and rises per filled star, so the last
        // star always gets index 2. With two stars earned they play sounds 1 and 2; with three
        // they play 0, 1 and 2. The length check skips sounds the array lacks.
        foreach (Transform star in stars) {
            // Stars earned both before and now are redrawn here in the new color; unearned stars
            // keep their look from the first pass.
            bool filled = IsStarFilled(secondStar, star);

            var starImage = star.Find("Star").GetComponent<Image>();
            if (filled) {
                yield return new WaitForSecondsRealtime(0.65f); // sync with SFX.

                if (soundIndex < StarSounds.Length) {
                    playerAudio.PlayOneShot(StarSounds[soundIndex]);
                    soundIndex++;
                }

                yield return new WaitForSecondsRealtime(0.1f); // sync with SFX.

                starImage.sprite = FilledStar;
                starImage.color = NewStarColor;

                // Each effect prefab is parented to the star, so it sits on the star and moves
                // with it.
                foreach (var effect in StarEffects)
                    Instantiate(effect, star.transform.position, Quaternion.identity, star.transform);
            }
        }

        yield return new WaitForSecondsRealtime(0.5f);

        // Expects a Stamp child with a Graphic child that carries an Animator with a "Stamp" state
        // and an AudioSource whose clip is the stamp sound.
        var stamp = this.transform.Find("Stamp").Find("Graphic");
        var stampAnimator = stamp.GetComponent<Animator>();
        var stampAudio = stamp.GetComponent<AudioSource>();

        stampAnimator.Play("Stamp");
        yield return new WaitForSecondsRealtime(0.1f); // sync with SFX.

        stampAudio.PlayOneShot(stampAudio.clip);
    }

    private bool IsStarPreviouslyEarned(SaveState.Achievements achievements, Transform star) {
        // Maps the star child names "1", "2" and "3" to the clear, second-star and par flags, and
        // any other name counts as not earned. The second star is stored as Star_Collectibles
        // whatever its kind.
        if (star.gameObject.name == "1" && (achievements & SaveState.Achievements.Star_CourseClear) != 0)
            return true;

        if (star.gameObject.name == "2" && (achievements & SaveState.Achievements.Star_Collectibles) != 0)
            return true;

        if (star.gameObject.name == "3" && (achievements & SaveState.Achievements.Star_TimeLimit) != 0)
            return true;

        return false;
    }

    private bool IsStarFilled(StarOptions secondStar, Transform star) {
        bool filled = false;

        // Star "1" is filled for every clear.
        if (star.gameObject.name == "1") {
            filled = true;
        } else if (star.gameObject.name == "2") {
            // Must match the rules InGameMenu.UpdateSaveState uses to save the same flag. For Race
            // the star is earned when RockyFinished is false. Astronauts has no case of its own
            // and uses the collectible count test.
            switch (secondStar) {
                case StarOptions.Race:
                    filled = !state.RockyFinished;
                    break;

                case StarOptions.Luggage:
                    filled = state.IsCarryingSuitcase;
                    break;

                case StarOptions.Satellites:
                    filled = !state.SatelliteDestroyed;
                    break;

                default:
                    filled = state.Collectibles == state.CollectiblesTotal;
                    break;
            }
        } else if (star.gameObject.name == "3") {
            // Par star: 4 shots against a par of 4 earns it, and 5 does not.
            filled = state.Shots <= state.Par;
        }

        return filled;
    }
}
