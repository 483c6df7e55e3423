using UnityEngine;

namespace Day7SDK
{
	public static class Prefs
	{
		public const string START = "START";
		public const string RESOURCE_SIZE = "RESOURCE_SIZE";
		public const string FIRST_NAME = "FIRST_NAME";
		public const string SECOND_NAME = "SECOND_NAME";
		public const string CHARACTER_NUM = "CHARACTER_NUM";
		public const string URL_LINK = "URL_LINK";
		public const string MES_ON_OFF = "MES_ON_OFF";
		public const string STORY_NAME = "STORY_NAME";
		public const string BGM_VOLUME = "BGM_VOLUME";
		public const string EFFECT_VOLUME = "EFFECT_VOLUME";

		public static bool GetBool(string key, bool defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}
	}
}
