/*
 * Keeps the main camera's x on the current chapter's x plus CameraOffsetX every frame. After
 * NextChapter or PreviousChapter, it eases the camera to the new chapter with SmoothStep over
 * MoveDuration seconds. Chapters are gathered in Start from child Chapter components in hierarchy
 * order. Moves past the first or last chapter are ignored.
 */
using UnityEngine;

/// <summary>
/// Row of chapters; keeps the main camera on the current chapter (plus CameraOffsetX) on x and eases it to another chapter.
/// </summary>
public class ChapterList : MonoBehaviour {
    public float MoveDuration = 0.5f;

    public bool IsMoving { get; private set; }
    public float CameraOffsetX { get; set; }

    private Chapter[] chapters;
    private int current;
    private float startX;
    private float progress;

    private void Start() {
        chapters = GetComponentsInChildren<Chapter>();
    }

    private void Update() {
        var cam = Camera.main.transform;
        float x = chapters[current].transform.position.x + CameraOffsetX;

        if (IsMoving) {
            progress += Time.deltaTime / MoveDuration;
            IsMoving = progress < 1f;
            // Example: with startX at 0, a target of 20 and progress at 0.5, SmoothStep gives 10;
            // at progress 1 the camera reaches 20.
            x = Mathf.SmoothStep(startX, x, progress);
        }

        cam.position = new Vector3(x, cam.position.y, cam.position.z);
    }

    public void NextChapter() {
        MoveTo(current + 1);
    }

    public void PreviousChapter() {
        MoveTo(current - 1);
    }

    private void MoveTo(int index) {
        if (index < 0 || index >= chapters.Length) {
            return;
        }

        current = index;
        startX = Camera.main.transform.position.x;
        progress = 0f;
        IsMoving = true;
    }
}
