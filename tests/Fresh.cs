using System.IO;
using UnityEngine;

static class Fresh
{
    // An empty save folder of its own for a test.
    public static string Folder()
    {
        // A random name under the temp folder, so no two tests share a save.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A clean engine and an empty save folder; returns the folder.
    public static string Start()
    {
        string dir = Folder();
        Application.persistentDataPath = dir;
        Engine.Reset();
        return dir;
    }
}
