using System;
using UnityEngine;

/// <summary>
/// Course preview of the course info panel, read from a map text asset.
/// </summary>
public class CourseMinimap : MonoBehaviour {
    /// <summary>
    /// Data of the loaded map; null when no map is loaded.
    /// </summary>
    public MinimapData DataFile { get; private set; }

    public void LoadMinimapFile(TextAsset file) {
        if (file == null) {
            DataFile = null;
            return;
        }

        var values = TextAssetManager.Parse(file.text);
        DataFile = new MinimapData {
            SecondStar = (StarOptions)Enum.Parse(typeof(StarOptions), values["SecondStar"])
        };
    }
}

/// <summary>
/// Values of a map file.
/// </summary>
public class MinimapData {
    public StarOptions SecondStar;
}
