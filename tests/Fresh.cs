using System.IO;
using UnityEngine;

static class Fresh
{
    // A clean engine and an empty save folder; returns the folder.
    public static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Engine.Reset();
        return dir;
    }
}
