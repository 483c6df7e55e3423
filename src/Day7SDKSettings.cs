#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

// 目前使用中的SDK
public class Day7SDKSettings : MonoBehaviour
{
    public static Day7SDKDataSettings Instance
    {
        get
        {
#if UNITY_IOS
            return Day7SDKIOSSettings.Instance;
#else
            return Day7SDKAndroidSettings.Instance;
#endif
        }
    }

#if UNITY_EDITOR
    [MenuItem("Igaworks/Edit Settings/Android", false, 1)]
    public static void EditAndroid()
    {
        Selection.activeObject = Day7SDKAndroidSettings.Instance;
    }

    [MenuItem("Igaworks/Edit Settings/iOS", false, 2)]
    public static void EditiOS()
    {
        Selection.activeObject = Day7SDKIOSSettings.Instance;
    }
#endif
}
