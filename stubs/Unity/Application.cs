// Stand-in for Unity: Application, QualitySettings, Screen.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        public static bool isPlaying => true;
        // Settable here (tests use a temporary folder); by default a folder under the local app data, else ./saves.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    dataPath = string.IsNullOrEmpty(local) ? Path.GetFullPath("saves") : Path.Combine(local, "TavernStandIn");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            StandIn.Output("[open url] " + url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
