using System.IO;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

// iOS定义
public class Day7SDKIOSSettings : Day7SDKDataSettings
{
    public const string SettingsAssetName = "Day7SDKIOSSettings";
    public const string SettingsAssetExtension = ".asset";

    private static Day7SDKIOSSettings instance;

    public static Day7SDKIOSSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(SettingsAssetName) as Day7SDKIOSSettings;

                if (instance == null)
                {
                    // If not found, autocreate the asset object.
                    instance = CreateInstance<Day7SDKIOSSettings>();

#if UNITY_EDITOR
                    string properPath = Path.Combine(Application.dataPath, "D7_Mobile/Scripts/Resources/Resources");
                    if (!Directory.Exists(properPath))
                    {
                        AssetDatabase.CreateFolder("Assets/D7_Mobile/Scripts", "Resources");
                        AssetDatabase.CreateFolder("Assets/D7_Mobile/Scripts/Resources", "Resources");
                    }

                    string fullPath = Path.Combine("Assets/D7_Mobile/Scripts/Resources/Resources", SettingsAssetName + SettingsAssetExtension);
                    AssetDatabase.CreateAsset(instance, fullPath);
#endif
                }
            }

            return instance;
        }
    }

#if UNITY_EDITOR
    public static void Edit()
    {
        Selection.activeObject = Instance;
    }
#endif
}
