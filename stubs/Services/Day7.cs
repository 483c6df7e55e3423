// Stand-in for the studio's ad library (Day7ADLib) and its Android permission plugin: shows nothing, prints what it would show.
using System;
using System.IO;
using UnityEngine;

public class Day7ADLib
{
    public enum Brand { _ALSAVIO }
    public enum Orientation { Portrait }

    public static Day7ADLib Instance { get; private set; } = new Day7ADLib();
    public static event Action<bool> InitAdComplete;
    public static string StoreVersion;
    public bool isDown;
    bool icon;

    static Day7ADLib() { Runtime.OnReset += () => { Instance = new Day7ADLib(); InitAdComplete = null; StoreVersion = null; }; }

    public void Init(Brand brand, Orientation orientation, Vector2 size, SystemLanguage language)
    {
        Runtime.Later(() =>
        {
            bool online = Application.Online;
            Runtime.Print(online ? "[ads] ready (" + language + ")" : "[ads] start failed: offline");
            InitAdComplete?.Invoke(online);
        });
    }

    public string getAppVersion() => StoreVersion ?? Application.version;

    public bool isUseDay7Ad() => true;

    public void ShowADMainIcon() => Icon(true);

    public void HideADMainIcon() => Icon(false);

    void Icon(bool show)
    {
        if (icon != show) Runtime.Print(show ? "[ads] main icon shown" : "[ads] main icon hidden");
        icon = show;
    }

    public void ShowADEnd() => Runtime.Print("[ads] end ad shown");
}

namespace Day7AdPlugin
{
    public static class AndroidInterface
    {
        static string Grant => Path.Combine(Application.persistentDataPath, "permission");

        public static bool checkPermission() => File.Exists(Grant);

        public static void requestPermission()
        {
            File.WriteAllText(Grant, "granted");
            Runtime.Print("[permission] granted");
        }
    }
}
