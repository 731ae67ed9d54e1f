using UnityEngine;

/// <summary>
/// Settings of the course scene.
/// </summary>
public class CourseProperties : MonoBehaviour {
    /// <summary>
    /// Level id "chapter-course", e.g. "1-2".
    /// </summary>
    public string CourseId;

    public StarOptions SecondStar;
}
