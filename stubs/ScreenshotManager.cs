// Stand-in for the ScreenshotManager device plug-in (saving images to the gallery): a plain stand-in. SaveImage writes
// the PNG bytes into a folder (a setting) and reports the saved file's path, or "DENIED" when it cannot be written.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	/// <summary>Setting: the folder images are saved into.</summary>
	public static string Folder = DefaultFolder();
	/// <summary>Paths of the files written, in order.</summary>
	public static List<string> SavedFiles = new List<string>();

	/// <summary>Raised by SaveImage with the saved file's path, or "DENIED" on failure.</summary>
	public static event Action<string> OnImageSaved;
	/// <summary>A screen capture saved; the game never asks for one, so it is not raised.</summary>
	public static event Action<string> OnScreenshotSaved;

	public static void SaveImage(Texture2D texture, string fileName, string fileType)
	{
		string result;
		try
		{
			string name = string.IsNullOrEmpty(fileName) ? "image" : fileName;
			foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
			Directory.CreateDirectory(Folder);
			result = Path.Combine(Folder, name + "." + fileType);
			File.WriteAllBytes(result, texture.EncodeToPNG());
			SavedFiles.Add(result);
			Debug.Log("ScreenshotManager.SaveImage " + result);
		}
		catch (Exception e)
		{
			Debug.LogWarning("ScreenshotManager.SaveImage failed: " + e.Message);
			result = "DENIED";
		}
		if (OnImageSaved != null) OnImageSaved(result);
	}

	private static string DefaultFolder()
	{
		return Path.Combine(Path.GetTempPath(), "screenshots");
	}

	public static void Reset()
	{
		Folder = DefaultFolder();
		SavedFiles.Clear();
		OnImageSaved = null;
		OnScreenshotSaved = null;
	}
}
