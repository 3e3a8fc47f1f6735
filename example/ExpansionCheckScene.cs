using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The start's first scene ("obb"): the Android player's expansion-file check, the
	/// OBBDownloadController object with its inspector values (the next level "main" and the alert's
	/// texts). And the store's part, which no scene holds: the main expansion file in the expansion
	/// folder, as an installed app has it or as the download the check asks for leaves it.
	/// </summary>
	public static partial class Scenes
	{
		public const string ExpansionCheck = "obb";

		private static void PlaceExpansionCheck(string nextLevelName)
		{
			GameObject go = new GameObject("OBBDownloadController");
			go.SetActive(false);
			OBBDownloadController check = go.AddComponent<OBBDownloadController>();
			SetField(check, "nextLevelName", nextLevelName);
			SetField(check, "titleText", Texts("Storage", "Speicher", "Stockage", "Almacenamiento"));
			SetField(check, "detailText", Texts("The game's data can't be read.", "Die Daten des Spiels sind nicht lesbar.",
				"Les données du jeu sont illisibles.", "No se pueden leer los datos del juego."));
			SetField(check, "acceptText", Texts("OK", "OK", "OK", "Aceptar"));
			go.SetActive(true);
		}

		/// <summary>One text in English, German, French and Spanish.</summary>
		private static OBBDownloadController.LocalizedString[] Texts(params string[] texts)
		{
			SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Spanish };
			OBBDownloadController.LocalizedString[] strings = new OBBDownloadController.LocalizedString[languages.Length];
			for (int i = 0; i < languages.Length; i++)
			{
				strings[i].language = languages[i];
				strings[i].text = texts[i];
			}
			return strings;
		}

		/// <summary>The store's part: places the main expansion file and returns its path.</summary>
		public static string PlaceExpansionFile()
		{
			string folder = GooglePlayDownloader.GetExpansionFilePath();
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "main.1.game.obb");
			File.WriteAllBytes(file, new byte[16]);
			return file;
		}
	}
}
