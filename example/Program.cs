/*
 * Runs one scripted session against the engine and prints what each screen shows. It points the
 * save folder at an optional argument and registers the scenes built in Scenes. It then clicks
 * through course select, the info panel of course 1, the course itself, its clear screen and the
 * exit. Each action is followed by Engine.Step or Engine.Run before anything is read back. The
 * save written at course clear is read twice: once as raw file text and once through
 * SaveState.Current, after the course list is printed again.
 */
using System;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part, then plays as a user would and prints what the screen shows.
/// Usage: dotnet run --project example [save folder]
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        if (args.Length > 0) {
            // Must happen before any save is read, because SaveState.Current compares its folder
            // with this path and loads again whenever they differ.
            Application.persistentDataPath = Path.GetFullPath(args[0]);
        }
        Console.WriteLine("Save folder: " + Application.persistentDataPath);
        // The save file is written into this folder, so it has to exist first; CreateDirectory
        // does nothing when it already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        // Scenes are added by name here, so this must precede the first LoadScene that names one
        // of them.
        Scenes.Register();

        SceneManager.LoadScene("Scene-CourseSelect");
        Engine.Step();
        PrintCourses();

        // Course 1 sits in chapter 1's list; its button's onClick was wired to Course.ShowInfo in
        // Scenes.CourseSelect.
        Engine.Click(Object.FindObjectsOfType<Course>().First(c => c.Number == 1).GetComponent<Button>());
        var info = Object.FindObjectOfType<CourseInfoMenu>();
        Console.WriteLine($"Info: \"{info.Title.text}\", stars {Stars(info.Stars)}, second star: {info.SecondStarIcon.sprite.name}");

        Engine.Click(info.PlayButton);
        Engine.Run(1.6f);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);

        var fence = Object.FindObjectOfType<ElectricFence>();
        Console.WriteLine("Fence on: " + fence.IsOn);
        var player = GameObject.FindGameObjectWithTag("Player");
        // Sends a hand-built Collision2D whose gameObject is the Player, as if the ball had
        // touched the button; Scenes sets the button's Targets to the fence.
        Object.FindObjectOfType<PushButton>().gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = player });
        Console.WriteLine("Push button hit. Fence on: " + fence.IsOn);

        var state = Object.FindObjectOfType<InGameStateManager>();
        // Scenes.Course sets Par to 4, so 3 shots is one under par.
        state.Shots = 3;
        Console.WriteLine($"Shots {state.Shots}, par {state.Par}: course clear");
        EventManager.GlobalEvents.BroadcastCourseClearEvent();
        // The file holds one "levelId=flags" line per course, the form SaveState.Save writes.
        Console.WriteLine("Saved: " + File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveState.txt")).Trim());
        var clear = Object.FindObjectOfType<CourseClearMenu>();
        var clearStars = clear.transform.Find("Stars");
        // The clear screen's stars are read twice, after 0.5 seconds and after 4 seconds in all,
        // so the two lines can differ.
        Engine.Run(0.5f);
        Console.WriteLine($"Course clear, earlier stars: {StarColors(clear, clearStars)}");
        Engine.Run(3.5f);
        // True when layer 0 of the stamp graphic's Animator is in the state named "Stamp".
        var stamp = clear.transform.Find("Stamp").Find("Graphic").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Stamp");
        Console.WriteLine($"Course clear \"{clear.transform.Find("Title").GetComponent<Text>().text}\", stars: {StarColors(clear, clearStars)}, second star: {clear.SecondStarIcon.sprite.name}, stamp: {stamp}");

        Object.FindObjectOfType<InGameMenu>().ExitToMainMenu();
        Engine.Run(1.5f);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        PrintCourses();
        // UsedStars counts the set flag bits over every course in the save.
        Console.WriteLine("Stars saved: " + SaveState.Current.UsedStars);
    }

    /// <summary>
    /// A course counts as missing when its "Button" child's red channel is above 0.8. Each SVGImage
    /// showing Scenes.FilledStar adds "*", and any other adds "."; two filled stars out of three
    /// print "**.".
    /// </summary>
    private static void PrintCourses() {
        Console.WriteLine("Chapter 2 locked: " + Object.FindObjectOfType<LockedChapter>().IsLocked);
        foreach (var course in Object.FindObjectsOfType<Course>()) {
            var svg = course.GetComponentsInChildren<SVGImage>().Select(i => i.vectorGraphics == Scenes.FilledStar ? "*" : ".");
            bool missing = course.transform.Find("Button").GetComponent<Image>().color.r > 0.8f;
            Console.WriteLine($"Course {course.Number}: {(course.GetComponent<Button>().interactable ? "unlocked" : "locked")}" +
                $"{(missing ? ", missing" : "")}, stars {string.Concat(svg)}");
        }
    }

    /// <summary>
    /// Walks the Stars children in child order; a sprite named FilledStar gives "*", while any
    /// other sprite or no sprite gives ".".
    /// </summary>
    private static string Stars(Transform stars) =>
        string.Concat(stars.Cast<Transform>().Select(s => s.GetComponent<Image>().sprite?.name == "FilledStar" ? "*" : "."));

    /// <summary>Old stars as "o", new ones as "*", empty ones as ".".</summary>
    private static string StarColors(CourseClearMenu clear, Transform stars) =>
        string.Concat(stars.Cast<Transform>().Select(s => s.Find("Star").GetComponent<Image>()).Select(i =>
            i.sprite != clear.FilledStar ? "." : i.color.Equals(clear.OldStarColor) ? "o" : "*"));
}
