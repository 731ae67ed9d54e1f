using UnityEngine;

/// <summary>
/// A chapter of courses in the ChapterList.
/// </summary>
public class Chapter : MonoBehaviour {
    /// <summary>
    /// Stars needed over all courses to unlock this chapter.
    /// </summary>
    public int RequiredStars;
}
