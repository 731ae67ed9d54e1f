using System.Text.RegularExpressions;

/// <summary>
/// Constants shared by the scripts.
/// </summary>
public static class GlobalConstants {
    public static class Courses {
        /// <summary>
        /// Matches course scene names, e.g. "Scene-Course-2-3".
        /// </summary>
        public static readonly Regex CourseNameRegex = new Regex(@"^Scene-Course-\d+-\d+$");
    }
}
