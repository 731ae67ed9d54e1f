/*
 * Covers a chapter until the player has used enough stars to meet its requirement. Start locks it
 * and, if the requirement is already met, unlocks it with no particles and jumps the animator to
 * the end of its unlocked state. UnlockIfConditionsMet performs the animated unlock. Update shifts
 * the cover sideways with the camera.
 */
using UnityEngine;

public class LockedChapter : MonoBehaviour {
    public bool IsLocked = false;

    private Chapter chapter;
    private CourseSelectMenu menu;
    private AudioSource audioSource;

    private void Start() {
        audioSource = GetComponent<AudioSource>();
        menu = FindObjectOfType<CourseSelectMenu>();
        chapter = GetComponentInParent<Chapter>();

        // Any inspector value is overridden, so the lock state always begins true.
        IsLocked = true;

        if (ShouldUnlock()) {
            Unlock(true);
        }
    }

    private void Update() {
        // Uses twice the horizontal distance from the camera: 3 units to the right gives x = 6.
        float diff = (transform.position.x - Camera.main.transform.position.x) * 2;

        var self = (RectTransform)transform;
        self.anchoredPosition = new Vector2(diff, self.anchoredPosition.y);
    }

    public void PlayUnlockSound() {
        audioSource.PlayOneShot(menu.UnlockChapterSfx);
    }

    public void UnlockIfConditionsMet() {
        if (ShouldUnlock()) {
            Unlock();
        }
    }

    private bool ShouldUnlock() {
        // Keeps Unlock from running twice.
        if (!IsLocked) {
            return false;
        }

        if (SaveState.Current.UsedStars < chapter.RequiredStars) {
            return false;
        }

        return true;
    }

    private void Unlock(bool skipAnimation = false) {
        IsLocked = false;

        var particles = GetComponentInChildren<ParticleSystem>();

        if (!skipAnimation) {
            particles.Play();
        }

        var animator = GetComponent<Animator>();

        animator.SetBool("IsLocked", false);

        if (skipAnimation) {
            // A normalized time of 1 jumps straight to the end of the clip.
            animator.Play("Unlocked", 0, 1f);
        }
    }
}
