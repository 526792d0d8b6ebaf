// Stand-in for the Audio Toolkit (ClockStone's AudioController, AudioCategory, AudioItem, AudioSubItem): a plain
// stand-in, since sound is a device. It keeps categories and the items added to them, what plays, category
// volumes and paused categories as plain state a test can read. Nothing is heard.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioSubItem
{
	public AudioClip Clip;
}

public class AudioItem
{
	public enum LoopMode { DoNotLoop, LoopSubitem, LoopSequence }

	public string Name;
	public LoopMode Loop = LoopMode.DoNotLoop;
	public AudioSubItem[] subItems;
}

public class AudioCategory
{
	public string Name;
	/// <summary>Null until the first item is added.</summary>
	public AudioItem[] AudioItems;
	public float Volume = 1f;
}

public static class AudioController
{
	private class Voice
	{
		public string name;
		public bool music;
		public float endTime;
	}

	private static Dictionary<string, AudioCategory> s_Categories = new Dictionary<string, AudioCategory>();
	private static List<Voice> s_Voices = new List<Voice>();

	/// <summary>Categories paused by PauseCategory, until UnpauseAll.</summary>
	public static HashSet<string> PausedCategories = new HashSet<string>();
	/// <summary>The music item playing now, or null.</summary>
	public static string MusicPlaying;

	/// <summary>The stand-in's own: no categories, nothing playing, nothing paused.</summary>
	public static void Reset()
	{
		s_Categories.Clear();
		s_Voices.Clear();
		PausedCategories.Clear();
		MusicPlaying = null;
	}

	/// <summary>Names of the items playing now (music and effects), in the order they started. A non-looping
	/// item whose clip has a length ends that many seconds of Time.time after it started; others play until stopped.</summary>
	public static List<string> Playing
	{
		get
		{
			s_Voices.RemoveAll(v => Time.time >= v.endTime);
			if (MusicPlaying != null && !s_Voices.Any(v => v.music)) MusicPlaying = null;
			return s_Voices.Select(v => v.name).ToList();
		}
	}

	public static bool IsPlaying(string audioID)
	{
		return Playing.Contains(audioID);
	}

	/// <summary>The category of that name, made (empty, volume 1) on first request.</summary>
	public static AudioCategory GetCategory(string name)
	{
		AudioCategory category;
		if (!s_Categories.TryGetValue(name, out category))
		{
			category = new AudioCategory { Name = name };
			s_Categories[name] = category;
		}
		return category;
	}

	public static void AddToCategory(AudioCategory category, AudioItem audioItem)
	{
		List<AudioItem> items = category.AudioItems == null ? new List<AudioItem>() : category.AudioItems.ToList();
		items.Add(audioItem);
		category.AudioItems = items.ToArray();
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		GetCategory(name).Volume = volume;
	}

	private static AudioItem FindItem(string audioID)
	{
		foreach (AudioCategory category in s_Categories.Values)
		{
			if (category.AudioItems == null) continue;
			foreach (AudioItem item in category.AudioItems) if (item != null && item.Name == audioID) return item;
		}
		return null;
	}

	private static bool StartVoice(string audioID, bool music)
	{
		AudioItem item = FindItem(audioID);
		if (item == null)
		{
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return false;
		}
		float length = item.subItems != null && item.subItems.Length > 0 && item.subItems[0] != null && item.subItems[0].Clip != null ? item.subItems[0].Clip.length : 0f;
		bool ends = item.Loop == AudioItem.LoopMode.DoNotLoop && length > 0f;
		s_Voices.Add(new Voice { name = audioID, music = music, endTime = ends ? Time.time + length : float.MaxValue });
		return true;
	}

	/// <summary>Plays an item added to a category; false (and a warning) when no category has it.</summary>
	public static bool Play(string audioID)
	{
		return StartVoice(audioID, false);
	}

	/// <summary>Plays an item as the music, in place of the music playing before.</summary>
	public static bool PlayMusic(string audioID)
	{
		StopMusic();
		if (!StartVoice(audioID, true)) return false;
		MusicPlaying = audioID;
		return true;
	}

	public static void StopMusic()
	{
		s_Voices.RemoveAll(v => v.music);
		MusicPlaying = null;
	}

	public static void Stop(string audioID)
	{
		s_Voices.RemoveAll(v => v.name == audioID);
		if (MusicPlaying == audioID) MusicPlaying = null;
	}

	public static void StopAll()
	{
		s_Voices.Clear();
		MusicPlaying = null;
	}

	public static void PauseCategory(string categoryName, float fadeOut = 0f)
	{
		PausedCategories.Add(categoryName);
	}

	public static void UnpauseAll(float fadeIn = 0f)
	{
		PausedCategories.Clear();
	}
}
