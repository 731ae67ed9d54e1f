/*
 * Keeps the achievement flags earned per level id and stores them in SaveState.txt as
 * "levelId=flags" lines, with flags written as the enum's integer value. Current is created on
 * first use and rebuilt from the file whenever Application.persistentDataPath changes, leaving the
 * old instance's unsaved changes behind. UnlockAchievement only changes memory, and Save writes
 * the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stars earned per course, kept as "levelId=flags" lines in a text file of the persistent data folder.
/// </summary>
public class SaveState {
    [Flags]
    public enum Achievements {
        Star_CourseClear = 1,
        Star_Collectibles = 2,
        Star_TimeLimit = 4
    }

    private static SaveState current;

    /// <summary>
    /// The save of Application.persistentDataPath, loaded again when that folder changes.
    /// </summary>
    public static SaveState Current {
        get {
            if (current == null || current.folder != Application.persistentDataPath) {
                current = new SaveState(Application.persistentDataPath);
            }
            return current;
        }
    }

    private readonly string folder;
    private readonly Dictionary<string, Achievements> courses = new Dictionary<string, Achievements>();

    private string FilePath => Path.Combine(folder, "SaveState.txt");

    private SaveState(string folder) {
        this.folder = folder;
        if (File.Exists(FilePath)) {
            foreach (var pair in TextAssetManager.Parse(File.ReadAllText(FilePath))) {
                // int.Parse throws on a value that is not a number, so a damaged line stops the
                // load.
                courses[pair.Key] = (Achievements)int.Parse(pair.Value);
            }
        }
    }

    /// <summary>
    /// Stars earned over all courses.
    /// </summary>
    public int UsedStars {
        get {
            int count = 0;
            foreach (var achievements in courses.Values) {
                // bits &= bits - 1 clears the lowest set bit each pass; flags 7 go 6, 4, 0,
                // counting 3 stars.
                for (int bits = (int)achievements; bits != 0; bits &= bits - 1) {
                    count++;
                }
            }
            return count;
        }
    }

    public Achievements GetAchievements(string levelId) {
        Achievements achievements;
        // For an unknown id, TryGetValue leaves the default of 0, meaning no flags.
        courses.TryGetValue(levelId, out achievements);
        return achievements;
    }

    public void UnlockAchievement(string levelId, Achievements flag) {
        // The OR keeps earlier flags, so unlocking a flag a second time changes nothing.
        courses[levelId] = GetAchievements(levelId) | flag;
    }

    public void Save() {
        // WriteAllLines replaces the whole file with the current contents of the dictionary.
        File.WriteAllLines(FilePath, courses.Select(c => c.Key + "=" + (int)c.Value));
    }
}
