using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI strings read from a text asset of "key=value" lines.
/// </summary>
public class TextAssetManager : MonoBehaviour {
    public TextAsset StringsFile;

    private Dictionary<string, string> strings;

    public string GetString(string key) {
        if (strings == null) {
            strings = Parse(StringsFile.text);
        }
        return strings[key];
    }

    /// <summary>
    /// Course names are stored under "course_{chapter}_{number}".
    /// </summary>
    public string GetCourseName(int chapter, int number) {
        return GetString($"course_{chapter}_{number}");
    }

    /// <summary>
    /// Reads "key=value" lines; lines without '=' are skipped.
    /// </summary>
    public static Dictionary<string, string> Parse(string text) {
        var values = new Dictionary<string, string>();
        foreach (var line in text.Split('\n')) {
            int i = line.IndexOf('=');
            if (i > 0) {
                values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
        return values;
    }
}
