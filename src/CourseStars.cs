/*
 * Shows a course's three saved stars as SVG graphics. SetStars maps the clear, second-star and par
 * flags to the first three children in that order, and each of those children needs an SVGImage.
 */
using UnityEngine;
using SVGImporter;

public class CourseStars : MonoBehaviour {
    public SVGAsset Empty;
    public SVGAsset Filled;

    public void SetStars(SaveState.Achievements achievements) {
        SetStar(0, (achievements & SaveState.Achievements.Star_CourseClear) != 0);
        SetStar(1, (achievements & SaveState.Achievements.Star_Collectibles) != 0);
        SetStar(2, (achievements & SaveState.Achievements.Star_TimeLimit)    != 0);
    }

    private void SetStar(int index, bool value) {
        var star = transform.GetChild(index);

        if (value) {
            star.GetComponent<SVGImage>().vectorGraphics = Filled;
        } else {
            star.GetComponent<SVGImage>().vectorGraphics = Empty;
        }
    }
}
