// Stand-in for the AudioController sound library: keeps the playing music and each category's volume, and prints them.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class AudioController
{
	static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

	public static string MusicPlaying { get; private set; }

	static AudioController() { Runtime.OnReset += () => { volumes.Clear(); MusicPlaying = null; }; }

	public static bool IsPlaying(string name) { return name != null && name == MusicPlaying; }

	public static void PlayMusic(string name, float volume, float delay, float startTime)
	{
		MusicPlaying = name;
		Runtime.Print("[sound] music " + name);
	}

	public static void StopMusic() { MusicPlaying = null; }

	public static void Play(string name) { Runtime.Print("[sound] play " + name); }

	// Printed when the volume changes (the game sets it again with every sound).
	public static void SetCategoryVolume(string category, float volume)
	{
		if (volumes.TryGetValue(category, out float old) && old == volume) return;
		volumes[category] = volume;
		Runtime.Print("[sound] volume " + category + " " + volume.ToString(CultureInfo.InvariantCulture));
	}

	public static float GetCategoryVolume(string category) { return volumes.TryGetValue(category, out float v) ? v : 1; }
}
