/*
 * Shows a course's info dialog on the course select screen: title, minimap thumbnail, second-star
 * icon and the three stars saved for that course. When no minimap asset matches, it shows a
 * missing icon with no play button and no stars instead. The Menu button or CloseDialog hides it
 * through the animator's Show flag and tells CourseSelectMenu to ignore that button release.
 * StartGame plays the course last passed to ShowDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CourseInfoMenu : MonoBehaviour {
    public GameObject Menu;

    public Text Title;
    public Transform Stars;

    public Sprite FilledStar;
    public Sprite EmptyStar;

    public Sprite CandyIcon;
    public Sprite SuitcaseIcon;
    public Sprite AstronautIcon;
    public Sprite RaceIcon;
    public Sprite SatelliteIcon;

    public CourseMinimap Thumbnail;
    public Image SecondStarIcon;
    public Button PlayButton;

    public GameObject MissingIcon;

    public Color StarColor;

    /// <summary>
    /// Looked up by asset name in the form "Map-chapter-number".
    /// </summary>
    public TextAsset[] Minimaps;

    public bool IsOpen { get; private set; }

    /// <summary>
    /// Set by ShowDialog; StartGame needs it set first.
    /// </summary>
    private Course course;

    public void Update() {
        if (IsOpen && Input.GetButtonUp("Menu")) {
            CloseDialog();
        }
    }

    public void ShowDialog(int chapter, Course course) {
        IsOpen = true;

        this.course = course;

        Menu.transform.position = Vector3.zero;

        var textManager = FindObjectOfType<TextAssetManager>();
        Title.text = textManager.GetCourseName(chapter, course.Number);

        // For chapter 2, course 3 this gives the level id "2-3" and the map name "Map-2-3";
        // InGameMenu saves under the same id form.
        string levelId = $"{chapter}-{course.Number}";
        SaveState.Achievements achievements = SaveState.Current.GetAchievements(levelId);

        string mapName = $"Map-{chapter}-{course.Number}";
        TextAsset minimap = Minimaps.FirstOrDefault(a => a.name == mapName);

        Thumbnail.LoadMinimapFile(minimap);
        // A course counts as available only when its minimap asset exists.
        bool isCourseAvailable = minimap != null;

        PlayButton.gameObject.SetActive(isCourseAvailable);

        Stars.localScale = isCourseAvailable ? Vector3.one : Vector3.zero;

        MissingIcon.gameObject.SetActive(!isCourseAvailable);

        // Unavailable courses still open, with the stars scaled away and the missing icon shown.
        if (!isCourseAvailable) {
            GetComponent<Animator>().SetBool("Show", true);
            return;
        }

        // The second-star kind comes from the loaded minimap data, not from the course scene.
        StarOptions secondStar = Thumbnail.DataFile.SecondStar;
        switch (secondStar) {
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

        foreach (Transform star in Stars) {
            bool result = false;
            if (star.name == "1" && (achievements & SaveState.Achievements.Star_CourseClear) != 0) {
                result = true;
            }
            if (star.name == "2" && (achievements & SaveState.Achievements.Star_Collectibles) != 0) {
                result = true;
            }
            if (star.name == "3" && (achievements & SaveState.Achievements.Star_TimeLimit) != 0) {
                result = true;
            }

            // Unearned stars are reset to white so a star tinted for a previously shown course
            // does not keep its color.
            var starImage = star.GetComponent<Image>();
            if (result) {
                starImage.sprite = FilledStar;
                starImage.color = StarColor;
            } else {
                starImage.sprite = EmptyStar;
                starImage.color = Color.white;
            }
        }

        GetComponent<Animator>().SetBool("Show", true);
    }

    public void CloseDialog() {
        IsOpen = false;
        // CourseSelectMenu skips its next Menu release while this flag is set, so the release that
        // closed this dialog does not also exit the screen.
        FindObjectOfType<CourseSelectMenu>().WasCourseInfoOpen = true;

        GetComponent<Animator>().SetBool("Show", false);
    }

    public void StartGame() {
        course.PlayCourse();
    }
}
