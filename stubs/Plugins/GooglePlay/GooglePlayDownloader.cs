// Stand-in for the Google Play expansion-file (OBB) downloader plug-in (not available here): the
// expansion files are looked up in a folder the host sets, and fetching copies them from a source
// folder the host sets, as the store's download would.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

// The host's part: the device's expansion folder (null: no external storage), the app's package
// name, and where the store would download the expansion files from (null: nothing to fetch).
public static class GooglePlayHost
{
    public static string ExpansionFolder;
    public static string PackageName;
    public static string SourceFolder;

    public static void Reset() { ExpansionFolder = null; SourceFolder = null; PackageName = "com.example.app"; }
    static GooglePlayHost() { Reset(); }
}

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static string GetExpansionFilePath() { return GooglePlayHost.ExpansionFolder; }

    public static string GetMainOBBPath(string expansionFilePath) { return Find(expansionFilePath, "main"); }
    public static string GetPatchOBBPath(string expansionFilePath) { return Find(expansionFilePath, "patch"); }

    public static void FetchOBB()
    {
        string source = GooglePlayHost.SourceFolder, folder = GooglePlayHost.ExpansionFolder;
        if (source == null || folder == null) return;
        foreach (string kind in new[] { "main", "patch" })
        {
            string file = Find(source, kind);
            if (file == null) continue;
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }
    }

    // The "<kind>.<version>.<package>.obb" file in the folder with the highest version, or null.
    static string Find(string folder, string kind)
    {
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return null;
        var pattern = new Regex("^" + kind + @"\.(\d+)\." + Regex.Escape(GooglePlayHost.PackageName) + @"\.obb$");
        string best = null;
        long bestVersion = -1;
        foreach (string path in Directory.GetFiles(folder))
        {
            Match m = pattern.Match(Path.GetFileName(path));
            if (m.Success && long.Parse(m.Groups[1].Value) > bestVersion) { bestVersion = long.Parse(m.Groups[1].Value); best = path; }
        }
        return best;
    }
}
