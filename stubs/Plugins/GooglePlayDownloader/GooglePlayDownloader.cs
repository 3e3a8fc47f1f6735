// Stand-in for the Google Play OBB downloader plug-in: finds expansion files on disk; no store download service is here.
using System.IO;
using UnityEngine;

/// <summary>
/// The expansion folder is "obb" under Application.persistentDataPath. The main expansion file
/// is a file in that folder named main.*.obb, as the store names it (main.VERSION.PACKAGE.obb).
/// </summary>
public static class GooglePlayDownloader
{
	public const string ExpansionFolderName = "obb";

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, ExpansionFolderName);
	}

	/// <summary>
	/// The path of the main expansion file in the folder, or null when there is none.
	/// </summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
		{
			return null;
		}
		string[] found = Directory.GetFiles(expansionFilePath, "main.*.obb");
		if (found.Length == 0)
		{
			return null;
		}
		System.Array.Sort(found, System.StringComparer.Ordinal);
		return found[0];
	}

	/// <summary>
	/// The downloads the game asked for. No store is here: the host or a test plays the store's
	/// part by placing the main expansion file in the folder.
	/// </summary>
	public static int fetchRequests;

	public static void FetchOBB()
	{
		fetchRequests++;
		Debug.Log("GooglePlayDownloader: no download service is present; the fetch request is counted and the host places the file as the download would.");
	}
}
