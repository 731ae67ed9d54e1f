/*
 * Course select and course scenes come from Scenes.Register, which the constructor calls for each
 * test. Progress is seeded through SaveState.Current and written to the per-test save folder
 * before a scene is loaded, so the loaded scene sees it. Load adds one engine step. The UI is then
 * driven as a player would drive it: Engine.Click on buttons, Engine.ReleaseButton("Menu") for the
 * menu key, and drag events sent straight to the scene's EventTrigger. Time-based results such as
 * fades, scene switches and star animations are checked by running the engine for fixed spans on
 * either side of when they should happen.
 */
using System;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The course select and course scenes of the example, filled as their scene files would be.
/// </summary>
public class MenuTests : EngineTest {
    public MenuTests() {
        Scenes.Register();
    }

    /// <summary>
    /// One step after loading, so queries see the scene after its first update.
    /// </summary>
    private static void Load(string scene) {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Single throws when no Course, or more than one, carries the number.
    /// </summary>
    private static Transform CourseButton(int number) => Object.FindObjectsOfType<Course>().Single(c => c.Number == number).transform;

    /// <summary>
    /// The save is written at once, so a scene loaded afterward, or a later reread of
    /// SaveState.Current, sees these stars.
    /// </summary>
    private static void Save(string levelId, SaveState.Achievements stars) {
        SaveState.Current.UnlockAchievement(levelId, stars);
        SaveState.Current.Save();
    }

    /// <summary>
    /// The press stays at (100, 100) and only x moves, by dx. One step runs between OnDrag and
    /// OnEndDrag, and both get the same data, so the swipe ends at the offset it was dragged to.
    /// </summary>
    private static void Drag(float dx) {
        var trigger = Find<EventTrigger>();
        var data = new PointerEventData { pressPosition = new Vector2(100, 100), position = new Vector2(100 + dx, 100) };
        trigger.OnDrag(data);
        Engine.Step();
        trigger.OnEndDrag(data);
    }

    [Fact]
    public void CourseListShowsUnlockedMissingAndSavedCourses() {
        // With 1-2 cleared on two stars, the first three course buttons are expected to be
        // interactable and courses 4 and 5 not.
        Save("1-2", SaveState.Achievements.Star_CourseClear | SaveState.Achievements.Star_TimeLimit);
        // Standard error is captured during the load so the missing-course messages can be
        // checked, and then pointed back at the real stream.
        var log = new StringWriter();
        Console.SetError(log);
        Load("Scene-CourseSelect");
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });

        var list = Find<CourseList>();
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(n => CourseButton(n).GetComponent<Button>().interactable));
        // The unlocked course 3 takes the list's theme colour, while the locked course 4 is light
        // grey.
        Assert.Equal(list.ThemeColor, CourseButton(3).Find("Button").GetComponent<Image>().color);
        Assert.Equal(new Color(0.9f, 0.9f, 0.9f, 1f), CourseButton(4).Find("Button").GetComponent<Image>().color);
        Assert.Contains("Missing course: Scene-Course-1-4", log.ToString());
        Assert.Contains("Missing course: Scene-Course-1-5", log.ToString());
        // The stars for 1-2 run course clear (filled), second star (empty), time limit (filled).
        Assert.Equal(new[] { Scenes.FilledStar, Scenes.EmptyStar, Scenes.FilledStar },
            CourseButton(2).GetComponentsInChildren<SVGImage>().Select(i => i.vectorGraphics));
        Assert.True(CourseButton(1).GetComponent<Animator>().GetBool("Selected"));
        Assert.False(CourseButton(2).GetComponent<Animator>().GetBool("Selected"));
    }

    [Fact]
    public void CountHidesCoursesAndTheirSpacers() {
        Load("Scene-CourseSelect");
        var list = Find<CourseList>();
        // Count 3 followed by Refresh hides courses 4 and up. Of the four spacers between five
        // courses, the two leading to hidden courses shrink to zero width.
        list.Count = 3;
        list.Refresh();

        Assert.False(CourseButton(3).GetComponent<Animator>().GetBool("Hidden"));
        Assert.True(CourseButton(4).GetComponent<Animator>().GetBool("Hidden"));
        var spacers = list.transform.Cast<RectTransform>().Where(t => t.name == "Spacer").Select(t => t.sizeDelta.x);
        Assert.Equal(new[] { 30f, 30f, 0f, 0f }, spacers);
        Assert.NotEqual(new Color(0.9f, 0.9f, 0.9f, 1f), CourseButton(4).Find("Button").GetComponent<Image>().color);
    }

    [Fact]
    public void CourseInfoShowsTheCourseAndPlaysIt() {
        // Only the collectibles star is saved for 1-2, so the info panel is expected to show
        // empty, filled, empty.
        Save("1-2", SaveState.Achievements.Star_Collectibles);
        Load("Scene-CourseSelect");
        var info = Find<CourseInfoMenu>();

        // Click returns true for the interactable course 2, and the info panel opens showing its
        // title and second-star icon.
        Assert.True(Engine.Click(CourseButton(2).GetComponent<Button>()));
        Assert.True(info.IsOpen);
        Assert.True(info.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("Moon Hop", info.Title.text);
        Assert.Equal("Satellite", info.SecondStarIcon.sprite.name);
        Assert.Equal(new[] { "EmptyStar", "FilledStar", "EmptyStar" }, info.Stars.Cast<Transform>().Select(s => s.GetComponent<Image>().sprite.name));

        // The Menu key closes the info panel rather than leaving the scene.
        Engine.ReleaseButton("Menu");
        Engine.Step();
        Assert.False(info.GetComponent<Animator>().GetBool("Show"));

        // Playing course 3 fades the screen to fully opaque by 1.4 s and has switched to that
        // course's scene by 1.6 s.
        Engine.Click(CourseButton(3).GetComponent<Button>());
        Engine.Click(info.PlayButton);
        Engine.Run(1.4f);
        Assert.Equal(1f, Find<FadeController>().GetComponent<Image>().color.a);
        Engine.Run(0.2f);
        Assert.Equal("Scene-Course-1-3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CourseInfoWithoutMapShowsTheMissingIcon() {
        Load("Scene-CourseSelect");
        var list = Find<CourseList>();
        // Progress 4 unlocks course 4, which has no scene. Its panel shows the missing icon, hides
        // Play, scales the stars to zero and leaves the thumbnail without a data file.
        list.Progress = 4;
        list.Refresh();
        var info = Find<CourseInfoMenu>();

        Engine.Click(CourseButton(4).GetComponent<Button>());
        Assert.True(info.MissingIcon.activeSelf);
        Assert.False(info.PlayButton.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, info.Stars.localScale);
        Assert.Null(info.Thumbnail.DataFile);
    }

    /// <summary>
    /// While course info is open, the first Menu release only closes it and the scene stays put for
    /// 2 s. The second release reaches the main menu within 1.6 s.
    /// </summary>
    [Fact]
    public void MenuExitsToMainMenuButNotWhileCourseInfoIsOpen() {
        Load("Scene-CourseSelect");
        Engine.Click(CourseButton(1).GetComponent<Button>());
        Engine.ReleaseButton("Menu");
        Engine.Run(2f);
        Assert.Equal("Scene-CourseSelect", SceneManager.GetActiveScene().name);
        Assert.False(Find<CourseInfoMenu>().IsOpen);

        Engine.ReleaseButton("Menu");
        Engine.Run(1.6f);
        Assert.Equal("Scene-MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SwipePansTheCameraAndChangesChapter() {
        Load("Scene-CourseSelect");
        var camera = Camera.main.transform;

        // A 200-pixel leftward drag that has not ended already moves the camera to the next
        // chapter's x of 20 within two steps.
        Find<EventTrigger>().OnDrag(new PointerEventData { pressPosition = new Vector2(300, 0), position = new Vector2(100, 0) });
        Engine.Step();
        Engine.Step();
        Assert.Equal(20f, camera.position.x, 3);

        // Ending the same drag starts the chapter move, and after a second the camera is still at
        // 20.
        Drag(-200);
        Assert.True(Find<ChapterList>().IsMoving);
        Engine.Run(1f);
        Assert.Equal(20f, camera.position.x, 3);
    }

    /// <summary>
    /// A leftward drag of 50 pixels moves to the next chapter at x 20, while 49 pixels stays at 0.
    /// From chapter two, a 50-pixel rightward drag goes back to 0.
    /// </summary>
    [Theory]
    [InlineData(-49, 0)]
    [InlineData(-50, 20)]
    [InlineData(50, 0)]
    public void SwipeChangesChapterFromFiftyPixelsAgainstTheDrag(float dx, float cameraX) {
        Load("Scene-CourseSelect");
        // A rightward swipe needs a chapter to go back to, so the camera first moves to chapter
        // two.
        if (dx > 0) {
            Drag(-200);
            Engine.Run(1f);
        }
        Drag(dx);
        Engine.Run(1f);
        Assert.Equal(cameraX, Camera.main.transform.position.x, 3);
    }

    [Fact]
    public void LockedChapterOpensWithEnoughStars() {
        // Two stars on 1-1 leave the chapter locked.
        Save("1-1", SaveState.Achievements.Star_CourseClear | SaveState.Achievements.Star_TimeLimit);
        Load("Scene-CourseSelect");
        var cover = Find<LockedChapter>();
        Assert.True(cover.IsLocked);
        // The cover's anchored x is twice the camera's distance from x 20.
        Assert.Equal((20f - Camera.main.transform.position.x) * 2, ((RectTransform)cover.transform).anchoredPosition.x, 3);

        // A third star, from clearing 1-2, lets UnlockIfConditionsMet open the chapter, clearing
        // the animator's IsLocked flag and playing the particle effect.
        Save("1-2", SaveState.Achievements.Star_CourseClear);
        cover.UnlockIfConditionsMet();
        Assert.False(cover.IsLocked);
        Assert.False(cover.GetComponent<Animator>().GetBool("IsLocked"));
        Assert.True(cover.GetComponentInChildren<ParticleSystem>().isPlaying);

        // Reloading a chapter that is already unlocked starts it in the Unlocked state, with no
        // particles playing.
        Load("Scene-CourseSelect");
        cover = Find<LockedChapter>();
        Assert.False(cover.IsLocked);
        Assert.True(cover.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Unlocked"));
        Assert.False(cover.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PauseMenuPausesExitsAndRestarts() {
        Load("Scene-Course-1-1");
        var menu = Find<InGameMenu>();
        var hudMenu = GameObject.FindGameObjectWithTag("HUD").transform.Find("Menu");
        Assert.True(hudMenu.gameObject.activeSelf);

        // Showing the menu stops time and grows the HUD menu to full scale within 0.5 s; hiding it
        // restores time and shrinks the menu to zero.
        menu.ShowMenu();
        Engine.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Vector3.one, hudMenu.localScale);
        menu.HideMenu();
        Engine.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Vector3.zero, hudMenu.localScale);

        // Restart fades the music to silence by 1.5 s and has loaded a fresh copy of the course by
        // 2.1 s.
        menu.RestartCourse();
        Engine.Run(1.5f);
        Assert.Equal(0f, Find<BackgroundMusic>().GetComponent<AudioSource>().volume);
        Engine.Run(0.6f);
        Assert.NotSame(menu, Find<InGameMenu>());
        Assert.Equal("Scene-Course-1-1", SceneManager.GetActiveScene().name);

        menu = Find<InGameMenu>();
        menu.ShowMenu();
        // With the pause menu shown, the first Menu release only closes it. The second leaves for
        // course select, and time runs at normal speed again.
        Engine.ReleaseButton("Menu");
        Engine.Run(2f);
        Assert.Equal("Scene-Course-1-1", SceneManager.GetActiveScene().name);
        Engine.ReleaseButton("Menu");
        Engine.Run(1.5f);
        Assert.Equal("Scene-CourseSelect", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CourseClearSavesAndShowsTheStars() {
        // 1-1 already holds its collectibles star, and the state set below earns all three stars
        // on this clear.
        Save("1-1", SaveState.Achievements.Star_Collectibles);
        Load("Scene-Course-1-1");
        var state = Find<InGameStateManager>();
        (state.Shots, state.Collectibles, state.CollectiblesTotal) = (3, 2, 2);
        var clear = Find<CourseClearMenu>();
        var stars = clear.transform.Find("Stars").Cast<Transform>().Select(s => s.Find("Star").GetComponent<Image>()).ToArray();

        EventManager.GlobalEvents.BroadcastCourseClearEvent();
        // The clear is written to SaveState.txt in the save folder at once, before any time
        // passes.
        Assert.Equal("1-1=7", File.ReadAllText(Path.Combine(SaveFolder, "SaveState.txt")).Trim());
        Assert.True(clear.IsOpen);
        Assert.Equal("Course Clear!", clear.transform.Find("Title").GetComponent<Text>().text);
        // The panel opens showing only the star saved earlier, in OldStarColor, together with the
        // Candy icon for this course's second star.
        Assert.Equal("Candy", clear.SecondStarIcon.sprite.name);
        Assert.Equal(new[] { "EmptyStar", "FilledStar", "EmptyStar" }, stars.Select(s => s.sprite.name));
        Assert.Equal(clear.OldStarColor, stars[1].color);

        // Within 4 s every star has turned NewStarColor and has a sparkle. The three star sounds
        // have played in order on the Player's AudioSource, and the stamp has reached its Stamp
        // state with one sound.
        Engine.Run(4f);
        Assert.All(stars, s => Assert.Equal(clear.NewStarColor, s.color));
        var sounds = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().PlayedOneShots;
        Assert.Equal(new[] { "Star1", "Star2", "Star3" }, sounds.Select(s => s.name));
        Assert.All(stars, s => Assert.NotNull(s.transform.parent.Find("Sparkle(Clone)")));
        var stamp = clear.transform.Find("Stamp").Find("Graphic");
        Assert.True(stamp.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Stamp"));
        Assert.Single(stamp.GetComponent<AudioSource>().PlayedOneShots);
    }

    /// <summary>
    /// The second star is saved under Star_Collectibles whatever goal the course sets. With the
    /// state set below it is earned for collectibles, luggage and astronauts but not for race or
    /// satellites. Five shots earn no time-limit star in any case here.
    /// </summary>
    [Theory]
    [InlineData(StarOptions.Collectibles, true)]
    [InlineData(StarOptions.Race, false)]
    [InlineData(StarOptions.Luggage, true)]
    [InlineData(StarOptions.Satellites, false)]
    [InlineData(StarOptions.Astronauts, true)]
    public void SecondStarGoalIsSavedAndShownAlike(StarOptions goal, bool earned) {
        Load("Scene-Course-1-1");
        Find<CourseProperties>().SecondStar = goal;
        var state = Find<InGameStateManager>();
        (state.Shots, state.RockyFinished, state.IsCarryingSuitcase, state.SatelliteDestroyed) = (5, true, true, true);
        (state.Collectibles, state.CollectiblesTotal) = (1, 1);

        EventManager.GlobalEvents.BroadcastCourseClearEvent();
        Engine.Run(4f);

        var saved = SaveState.Current.GetAchievements("1-1");
        Assert.Equal(earned, saved.HasFlag(SaveState.Achievements.Star_Collectibles));
        Assert.False(saved.HasFlag(SaveState.Achievements.Star_TimeLimit));
        var shown = Find<CourseClearMenu>().transform.Find("Stars").Cast<Transform>().Select(s => s.Find("Star").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "FilledStar", earned ? "FilledStar" : "EmptyStar", "EmptyStar" }, shown);
    }

    [Fact]
    public void SaveStateIsReadBackFromItsFileAndCountsStars() {
        // 1-1 with two stars plus 2-3 with one makes three used stars.
        Save("1-1", SaveState.Achievements.Star_CourseClear | SaveState.Achievements.Star_Collectibles);
        Save("2-3", SaveState.Achievements.Star_TimeLimit);
        // Pointing the data path at a folder with no save gives zero stars, and switching back
        // reads the saved file again.
        Application.persistentDataPath = Path.Combine(SaveFolder, "other");
        Assert.Equal(0, SaveState.Current.UsedStars);

        Application.persistentDataPath = SaveFolder;
        Assert.Equal(3, SaveState.Current.UsedStars);
        Assert.Equal(SaveState.Achievements.Star_TimeLimit, SaveState.Current.GetAchievements("2-3"));
    }
}
