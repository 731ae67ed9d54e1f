/*
 * Lays out one chapter's row of course buttons from its children. Refresh walks the active
 * children in order, counting only non-spacer entries. For each entry it uses Count and Progress
 * to decide spacer width, button color, whether the button can be pressed and whether it is
 * hidden. It then selects the first entry and sets each Course's stars from save data.
 * SetLastPlayed counts the same way, so its number matches those indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class CourseList : MonoBehaviour {
    public int Chapter;
    /// <summary>
    /// Highest zero-based entry index that stays pressable; the default of 1 leaves the first two
    /// courses pressable.
    /// </summary>
    public int Progress = 1;
    /// <summary>
    /// Entries at or past this index are hidden, and spacers from that point on shrink to zero
    /// width.
    /// </summary>
    public int Count = 5;

    public Color ThemeColor;
    public Color DefaultColor;

    void Start() {
        Refresh();
    }

    public void Refresh() {
        // Chapter 0 leaves the list untouched.
        if (Chapter == 0) {
            return;
        }

        var index = 0;
        foreach (RectTransform course in this.transform) {
            if (!course.gameObject.activeInHierarchy) {
                continue;
            }

            // Spacers do not advance the index. A spacer met after Count entries collapses to zero
            // width; otherwise it is 30 wide.
            if (course.name == "Spacer") {
                if (index >= Count) {
                    course.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
                } else {
                    course.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30f);
                }

                continue;
            }

            var button = course.GetComponent<Button>();
            var animator = course.GetComponent<Animator>();
            // For Chapter 1 and index 0 this gives "Scene-Course-1-1". Only entries inside Count
            // are checked against the build, so hidden entries never log an error.
            string sceneId = string.Format("Scene-Course-{0}-{1}", Chapter, index + 1);
            bool comingSoon = (index < Count) && !Application.CanStreamedLevelBeLoaded(sceneId);

            if (comingSoon) {
                Debug.LogError("Missing course: " + sceneId);
            }

            if (button != null) {
                var background = course.Find("Button");
                if (background != null) {
                    var image = background.GetComponent<Image>();
                    if (image != null) {
                        if (comingSoon) {
                            image.color = new Color(0.9f, 0.9f, 0.9f, 1f);
                        } else {
                            // A theme color with zero alpha counts as unset, and the default color
                            // is used instead.
                            if (ThemeColor.a > 0f) {
                                image.color = ThemeColor;
                            } else {
                                image.color = DefaultColor;
                            }
                        }
                    }
                }

                if (index <= Progress) {
                    button.interactable = true;
                } else {
                    button.interactable = false;
                }

                if (index >= Count) {
                    animator.SetBool("Hidden", true);
                } else {
                    animator.SetBool("Hidden", false);
                }
            }

            index++;
        }

        // Selects the first entry.
        SetLastPlayed(0);

        // Stars come from each Course component's own Number, not from the loop index above.
        foreach (var course in this.GetComponentsInChildren<Course>()) {
            var stars = course.transform.GetComponentInChildren<CourseStars>();
            string levelId = string.Format("{0}-{1}", Chapter, course.Number);
            var achievements = SaveState.Current.GetAchievements(levelId);
            stars.SetStars(achievements);
        }
    }

    public void SetLastPlayed(int number) {
        var index = 0;
        foreach (RectTransform course in this.transform) {
            if (!course.gameObject.activeInHierarchy) {
                continue;
            }

            if (course.name == "Spacer") {
                continue;
            }

            var animator = course.GetComponent<Animator>();
            if (animator != null) {
                if (index == number) {
                    animator.SetBool("Selected", true);
                } else {
                    animator.SetBool("Selected", false);
                }
            }

            index++;
        }
    }
}
