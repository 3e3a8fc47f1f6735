/*
 * Holds the string keys that name each creature kind and groups them into readonly arrays by
 * category, so other code can pick or test kinds by key. The arrays are filled from the key fields
 * once, when the class is first initialized. Some kinds sit in more than one group; for example,
 * the four smooth fish also appear in FishNames. The two diver keys appear only in NotSchooling.
 */
using UnityEngine;

namespace Assets.scripts
{
	public static class Fishes
	{
		
		/// <summary>
		/// These fields are not readonly. Assigning one later changes only the field, because each
		/// array already holds the string the field had when the static initializer ran.
		/// </summary>
		public static string Diver = "marcodiver";
		public static string DiverPiper = "piperdiver";
		
		public static string Lion = "fish_lion";
		public static string Seahorse = "seahorse";
		public static string Parrotfish = "parrotfish";
		public static string Puffer = "puffer";
		public static string Turtle = "turtle";
		public static string Angel3 = "fish_angel3";
		public static string Angel4 = "fish_angel4";
		
		public static string Butterfly1 = "fish_butterfly1";
		
		public static string Butterfly3 = "fish_butterfly3";
		public static string Butterfly4 = "fish_butterfly4";
		public static string Butterfly5 = "fish_butterfly5";
		public static string Clown = "fish_clown";
		public static string Soldier = "soldier";
		public static string Seal = "seal";
		public static string Dolphin = "fish_dolphin";
		public static string Orca = "orca";
		public static string Barracuda = "fish_barracuda";
		public static string Shark = "fish_shark";
		public static string Herring = "herring";
		public static string Ray = "ray";
		
		public static string Jelly = "jelly";
		/// <summary>
		/// PinkJelly ("pinkjellie") and PinkJellyDeep ("pinkjelly") are distinct keys, so a lookup
		/// on one never matches the other.
		/// </summary>
		public static string PinkJelly = "pinkjellie";
		
		public static string Viper = "viperfish";
		public static string Lantern = "lanternfish";
		public static string Dumbo = "dumbo";
		public static string Angler = "angler";
		
		public static string BlueJelly = "bluejelly";	
		public static string Dragon = "dragon";
		public static string Firefly = "firefly";
		public static string GreenSquid = "greensquid";
		public static string Gross = "gross";
		public static string LanternJelly = "lanternjelly";
		public static string PurpleJelly = "purpjelly";
		public static string RedSquid = "redsquid";
		public static string Ring = "ring";
		public static string Star = "star";
		public static string StarDesaturated = "star_desat";
		public static string WhiteJelly = "whiteskelly";
		public static string PinkJellyDeep = "pinkjelly";
		
		public static readonly string[] FishNames = {
			Angel3, Angel4, Butterfly1, Butterfly3, Butterfly4, Butterfly5, Clown, Lion, Soldier, Turtle, Puffer,
			Parrotfish, Seahorse, Barracuda, Herring
		};

		/// <summary>
		/// Every entry here also appears in FishNames.
		/// </summary>
		public static readonly string[] SmoothFishNames = {
			Turtle, Puffer, Seahorse, Parrotfish
		};
		
		public static readonly string[] MammalNames = {
			Dolphin, Orca, Seal, Shark, Ray
		};
		
		public static readonly string[] JellyNames = {
			Jelly, PinkJelly, PurpleJelly, BlueJelly
		};
		
		public static readonly string[] DeepNames = {
			Dragon, Firefly, GreenSquid, Gross, LanternJelly, RedSquid, Ring, Star, StarDesaturated, WhiteJelly, PinkJellyDeep
			, Angler, Viper, Lantern, Dumbo
		};

		/// <summary>
		/// Every entry here also appears in DeepNames.
		/// </summary>
		public static readonly string[] SmoothDeepNames = {
			Angler, Viper, Lantern, Dumbo
		};
		
		/// <summary>
		/// Takes members from several groups plus both diver keys; kinds such as Herring and Clown
		/// are not in it.
		/// </summary>
		public static readonly string[] NotSchooling = {
			Shark, Seal, Lion, Puffer, Turtle, Seahorse, Angler, Jelly, PinkJelly, Diver, DiverPiper
		};
	}
}
