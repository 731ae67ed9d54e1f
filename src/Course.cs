using UnityEngine;

/// <summary>
/// Course button in a CourseList; its click opens the course info panel.
/// </summary>
public class Course : MonoBehaviour {
    public int Number;

    private int Chapter => GetComponentInParent<CourseList>().Chapter;

    /// <summary>
    /// Called by the button's onClick.
    /// </summary>
    public void ShowInfo() {
        FindObjectOfType<CourseInfoMenu>().ShowDialog(Chapter, this);
    }

    public void PlayCourse() {
        FindObjectOfType<CourseSelectMenu>().StartGame(Chapter, Number);
    }
}
