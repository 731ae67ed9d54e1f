/*
 * Lets a horizontal drag nudge the chapter camera and, on release, change chapter. Drag events set
 * an offset that Update copies to ChapterList. Releasing eases that offset back to zero, and a
 * long enough swipe calls PreviousChapter or NextChapter.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CourseMenuSwipeArea : MonoBehaviour {
    public ChapterList Chapters;

    private bool isSwiping = false;

    private float cameraOffsetX;
    private float timeAfterRelease = 0f;

    public void Start() {
        // Requires an EventTrigger on this object; the drag handlers are added to it at runtime.
        var trigger = GetComponent<EventTrigger>();

        var endDragEntry = new EventTrigger.Entry();
        endDragEntry.eventID = EventTriggerType.EndDrag;
        endDragEntry.callback.AddListener((data) => { OnDragEnd((PointerEventData)data); });

        trigger.triggers.Add(endDragEntry);

        var dragEntry = new EventTrigger.Entry();
        dragEntry.eventID = EventTriggerType.Drag;
        dragEntry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });

        trigger.triggers.Add(dragEntry);
    }

    public void Update() {
        // A chapter transition overrides any swipe offset.
        if (Chapters.IsMoving) {
            cameraOffsetX = 0f;
            Chapters.CameraOffsetX = 0f;
            return;
        }

        if (isSwiping) {
            Chapters.CameraOffsetX = cameraOffsetX;
            return;
        }

        // timeAfterRelease grows by 6 per second, so the offset eases from its release value to
        // zero in about a sixth of a second.
        if (timeAfterRelease < 1f) {
            timeAfterRelease += Time.deltaTime * 6f;
            Chapters.CameraOffsetX = Mathf.Lerp(cameraOffsetX, 0, timeAfterRelease);
            return;
        }

        Chapters.CameraOffsetX = 0f;
    }

    public void OnDrag(PointerEventData data) {
        isSwiping = true;

        float distX = data.position.x - data.pressPosition.x;
        // The offset is a tenth of the drag with the opposite sign: a 200 px drag to the right
        // gives -20.
        cameraOffsetX = -distX / 10f;
    }

    public void OnDragEnd(PointerEventData data) {
        isSwiping = false;
        timeAfterRelease = 0f;

        var delta = data.position - data.pressPosition;

        const int threshold = 50;
        // Releases under 50px sideways from the press point count as taps and do not change chapter.
        if (Mathf.Abs(delta.x) < threshold) {
            return;
        }

        if (Chapters.IsMoving) {
            return;
        }

        // Swiping right goes to the previous chapter, and swiping left goes to the next.
        if (delta.x > 0) {
            Chapters.PreviousChapter();
        } else {
            Chapters.NextChapter();
        }
    }
}
