/*
 * Builds each scene in code when the engine loads it by name. Register maps scene names to builder
 * methods. The builders create GameObjects with Make, set the component fields a scene file would
 * hold and wire button clicks. Text assets are read from the Data folder beside the program.
 * CourseSelect builds the info panel, the menu, the fade, two chapters and a five-course list.
 * Course builds the camera, the player, a HUD with a hidden clear menu, the manager object, music,
 * the fade, an electric fence and a push button aimed at it.
 */
using System;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes in the build, each filled from code as its scene file would be: objects, child names,
/// components, the fields a scene sets, the text assets of src/Data/ and the buttons' clicks.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Shared instances, so Program.PrintCourses can tell a filled star by reference equality with
    /// FilledStar.
    /// </summary>
    public static readonly SVGAsset EmptyStar = new SVGAsset { name = "EmptyStar" };
    public static readonly SVGAsset FilledStar = new SVGAsset { name = "FilledStar" };

    /// <summary>
    /// Only chapter 1's three courses get scenes, named "Scene-Course-1-1" to "Scene-Course-1-3";
    /// the main menu builds nothing.
    /// </summary>
    public static void Register() {
        Engine.AddScene("Scene-MainMenu", () => { });
        Engine.AddScene("Scene-CourseSelect", CourseSelect);
        for (int n = 1; n <= 3; n++) {
            // A C# for loop shares one variable across iterations, so lambdas capturing n would
            // all see 4 once the loop ends; the per-iteration copy keeps 1, 2 and 3.
            int number = n;
            Engine.AddScene($"Scene-Course-1-{n}", () => Course(1, number));
        }
    }

    /// <summary>
    /// Passing false to SetParent keeps the object's local position, rotation and scale as given
    /// rather than preserving its world placement; a null parent leaves it at the scene root.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, params Type[] components) {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Reads Data/&lt;name&gt;.txt under the program's base folder, so "Map-1-2" reads
    /// Data/Map-1-2.txt; File.ReadAllText throws if the file is absent.
    /// </summary>
    public static TextAsset Load(string name) =>
        new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".txt"))) { name = name };

    /// <summary>
    /// Sprites carry only a name, which readers compare by name or by reference.
    /// </summary>
    private static Sprite Art(string name) => new Sprite { name = name };

    private static void CourseSelect() {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        var strings = Make("Strings", null, typeof(TextAssetManager)).GetComponent<TextAssetManager>();
        strings.StringsFile = Load("Strings");

        // Created before the CourseSelectMenu, so that its Update sees the Menu press first.
        var info = Make("CourseInfo", null, typeof(CourseInfoMenu), typeof(Animator)).GetComponent<CourseInfoMenu>();
        info.Menu = Make("Panel", info.transform);
        info.Title = Make("Title", info.Menu.transform, typeof(Text)).GetComponent<Text>();
        info.Stars = Make("Stars", info.Menu.transform).transform;
        // Three Image children named "1" to "3", read in child order by Program.Stars.
        foreach (var star in new[] { "1", "2", "3" }) Make(star, info.Stars, typeof(Image));
        info.Thumbnail = Make("Minimap", info.Menu.transform, typeof(CourseMinimap)).GetComponent<CourseMinimap>();
        info.SecondStarIcon = Make("SecondStar", info.Menu.transform, typeof(Image)).GetComponent<Image>();
        info.PlayButton = Make("Play", info.Menu.transform, typeof(Button)).GetComponent<Button>();
        info.PlayButton.onClick.AddListener(info.StartGame);
        info.MissingIcon = Make("Missing", info.Menu.transform);
        // One map per course of chapter 1, in course order.
        info.Minimaps = new[] { Load("Map-1-1"), Load("Map-1-2"), Load("Map-1-3") };
        (info.FilledStar, info.EmptyStar) = (Art("FilledStar"), Art("EmptyStar"));
        (info.CandyIcon, info.SuitcaseIcon, info.AstronautIcon, info.RaceIcon, info.SatelliteIcon) =
            (Art("Candy"), Art("Suitcase"), Art("Astronaut"), Art("Race"), Art("Satellite"));
        info.StarColor = new Color(1, 0.8f, 0);

        Make("Menu", null, typeof(CourseSelectMenu));
        // The fade starts fully transparent; FadeController raises alpha toward 1 only after
        // BeginFadeOut.
        Make("Fade", null, typeof(Image), typeof(FadeController)).GetComponent<Image>().color = new Color(0, 0, 0, 0);

        var chapters = Make("Chapters", null, typeof(ChapterList)).GetComponent<ChapterList>();
        var chapter1 = Make("Chapter1", chapters.transform, typeof(Chapter));
        var chapter2 = Make("Chapter2", chapters.transform, typeof(Chapter));
        // ChapterList moves the camera to a chapter's x, so moving to chapter 2 eases the camera
        // toward x = 20.
        chapter2.transform.position = new Vector3(20, 0);
        chapter2.GetComponent<Chapter>().RequiredStars = 3;
        // Program reads LockedChapter.IsLocked from this cover to print whether chapter 2 is
        // locked.
        var cover = Make("Cover", chapter2.transform, typeof(RectTransform), typeof(LockedChapter), typeof(Animator), typeof(AudioSource));
        Make("Particles", cover.transform, typeof(ParticleSystem));

        var list = Make("Courses", chapter1.transform, typeof(CourseList)).GetComponent<CourseList>();
        (list.Chapter, list.Progress, list.ThemeColor) = (1, 2, new Color(0.2f, 0.6f, 1));
        for (int n = 1; n <= 5; n++) {
            // Spacers go only between buttons, so the list's children run Course1, Spacer, Course2
            // and so on, nine in all.
            if (n > 1) Make("Spacer", list.transform, typeof(RectTransform));
            var button = Make("Course" + n, list.transform, typeof(RectTransform), typeof(Button), typeof(Animator), typeof(Course));
            var course = button.GetComponent<Course>();
            course.Number = n;
            // Course.ShowInfo reads the chapter from the parent CourseList, which is 1 here, and
            // passes itself to CourseInfoMenu.ShowDialog.
            button.GetComponent<Button>().onClick.AddListener(course.ShowInfo);
            // Program reads this Image's red channel to decide whether a course is shown as
            // missing.
            Make("Button", button.transform, typeof(Image));
            var stars = Make("Stars", button.transform, typeof(CourseStars)).GetComponent<CourseStars>();
            (stars.Empty, stars.Filled) = (EmptyStar, FilledStar);
            // Three SVGImage children, Star0 to Star2, which Program compares against FilledStar.
            for (int s = 0; s < 3; s++) Make("Star" + s, stars.transform, typeof(SVGImage));
        }

        // The swipe area is given the ChapterList it moves between chapters.
        Make("SwipeArea", null, typeof(EventTrigger), typeof(CourseMenuSwipeArea)).GetComponent<CourseMenuSwipeArea>().Chapters = chapters;
    }

    private static void Course(int chapter, int number) {
        // GameplayCameraController follows the object tagged Player in Auto mode, so the tag below
        // is required.
        var camera = Make("Main Camera", null, typeof(Camera), typeof(GameplayCameraController));
        camera.tag = "MainCamera";
        var player = Make("Player", null, typeof(Rigidbody2D), typeof(AudioSource));
        player.tag = "Player";
        Make("Ball", player.transform);

        // MenuAnimationHelper finds the object tagged HUD and scales its "Menu" child, which
        // starts inactive.
        var hud = Make("HUD", null);
        hud.tag = "HUD";
        var menu = Make("Menu", hud.transform);
        menu.SetActive(false);
        var clear = Make("CourseClear", menu.transform, typeof(CourseClearMenu)).GetComponent<CourseClearMenu>();
        Make("Title", clear.transform, typeof(Text));
        var stars = Make("Stars", clear.transform);
        // Each slot "1" to "3" gets a child named "Star" holding the Image, the path
        // Program.StarColors follows.
        foreach (var star in new[] { "1", "2", "3" }) Make("Star", Make(star, stars.transform).transform, typeof(Image));
        // Program reads the stamp through the path Stamp/Graphic and its Animator.
        Make("Graphic", Make("Stamp", clear.transform).transform, typeof(Animator), typeof(AudioSource))
            .GetComponent<AudioSource>().clip = new AudioClip { name = "Stamp" };
        clear.SecondStarIcon = Make("SecondStar", clear.transform, typeof(Image)).GetComponent<Image>();
        (clear.EmptyStar, clear.FilledStar) = (Art("EmptyStar"), Art("FilledStar"));
        (clear.CandyIcon, clear.SuitcaseIcon, clear.AstronautIcon, clear.RaceIcon, clear.SatelliteIcon) =
            (Art("Candy"), Art("Suitcase"), Art("Astronaut"), Art("Race"), Art("Satellite"));
        (clear.OldStarColor, clear.NewStarColor) = (new Color(0.6f, 0.6f, 0.6f), new Color(1, 0.8f, 0));
        clear.StarEffects = new[] { Make("Sparkle", null) };
        clear.StarSounds = new[] { "Star1", "Star2", "Star3" }.Select(s => new AudioClip { name = s }).ToArray();

        // One object holds the in-game menu, state, course properties and strings, so each
        // FindObjectOfType lookup lands on it.
        var manager = Make("Course", null, typeof(InGameMenu), typeof(InGameStateManager), typeof(CourseProperties), typeof(TextAssetManager));
        manager.GetComponent<TextAssetManager>().StringsFile = Load("Strings");
        manager.GetComponent<InGameStateManager>().Par = 4;
        var properties = manager.GetComponent<CourseProperties>();
        // For course 2 this gives "1-2", the level id used as the key in SaveState.
        properties.CourseId = $"{chapter}-{number}";
        // As in the course's map file.
        properties.SecondStar = new[] { StarOptions.Collectibles, StarOptions.Satellites, StarOptions.Astronauts }[number - 1];
        // Music starts at once; BackgroundMusic lowers its volume only after FadeOut is called.
        Make("Music", null, typeof(AudioSource), typeof(BackgroundMusic)).GetComponent<AudioSource>().Play();
        Make("Fade", null, typeof(Image), typeof(FadeController)).GetComponent<Image>().color = new Color(0, 0, 0, 0);

        var fence = Make("Fence", null, typeof(LineRenderer), typeof(EdgeCollider2D), typeof(PhysicsObject), typeof(ElectricFence));
        fence.transform.position = new Vector3(0, 10);
        Make("Glow", fence.transform, typeof(LineRenderer));
        var fenceScript = fence.GetComponent<ElectricFence>();
        // Three baseline points from x = -3 to x = 3.
        fenceScript.Baseline = new[] { new Vector3(-3, 0), new Vector3(0, 0), new Vector3(3, 0) };
        fenceScript.PlayerEffect = Make("Zap", null);
        Make("Face", fenceScript.PlayerEffect.transform);

        var pushButton = Make("PushButton", null, typeof(AudioSource), typeof(PushButton));
        pushButton.GetComponent<AudioSource>().clip = new AudioClip { name = "Click" };
        // The push button's only target is the fence.
        pushButton.GetComponent<PushButton>().Targets = new[] { fence };
        Make("Button", pushButton.transform, typeof(SVGRenderer), typeof(Rigidbody2D));
    }
}
