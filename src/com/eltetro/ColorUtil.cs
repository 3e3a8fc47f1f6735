/*
 * Converts CSS-style color strings to Color32 and back to hex text. Parse lowercases the input and
 * removes spaces. It then reads either a '#' hex form or an argb(), rgba() or rgb() form. Most
 * badly shaped input returns opaque black, but a component that is not a number, or is out of byte
 * range, throws from byte.Parse. The hex encoders write uppercase digits with no '#'.
 */
using UnityEngine;
using System;

namespace com.eltetro
{

	public class ColorUtil {

		/// <summary>
		/// Parse hex (3,6,8) char, rgb(), rgba() or argb() CSS color to Color32
		/// </summary>
		public static Color32 Parse( string color )
		{
			string css = color;
			Color32 black = (Color32)Color.black;
			// Null or empty input gives black with alpha 255, the Color32 form of Color.black.
			if( string.IsNullOrEmpty(css) ) return black;

			css = css.ToLower().Replace(" ", string.Empty);

			if( css.IndexOf("#") == 0 ) { // ex. #ffffff
				string hex = css.Substring(1);
				if( hex.Length < 3 ) return black;
				if( hex.Length == 3 ) {
					// Three-digit shorthand doubles each digit, so "f0a" becomes "ff00aa".
					char[] c = { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] };
					hex = new string(c);
				}
				// Only 6 or 8 digits remain valid. Eight digits are read with alpha first through
				// Hex2ARGB, so "#80ff0000" is half-transparent red.
				if( hex.Length < 6 || hex.Length == 7 || hex.Length > 8 ) return black;
				if( hex.Length == 6 ) return Hex2RGB(hex);
				else return Hex2ARGB(hex);
			}

			int p = css.IndexOf(")");
			// IndexOf finds the first ')', so the function form is accepted only when that paren
			// is the last character. A second ')' also returns black.
			if( p != css.Length - 1 ) return black;
			// The components are cut between the opening '(', the entries of csv and p. In
			// "rgb(46,255,0)", p is 12.
			int[] csv = css.IndexesOf(",");
			int l = csv.Length;

			if( css.IndexOf("argb(") == 0 ) { // ex. argb(255,46,255,0)
				// Needs exactly three commas. The 5 skips "argb(", and alpha is the first value.
				if( l != 3 ) return black;
				byte a = byte.Parse(css.Slice(5, csv[0]));
				byte r = byte.Parse(css.Slice(csv[0]+1, csv[1]));
				byte g = byte.Parse(css.Slice(csv[1]+1, csv[2]));
				byte b = byte.Parse(css.Slice(csv[2]+1, p));
				return new Color32(r, g, b, a);
			} else if( css.IndexOf("rgba(") == 0 ) { // ex. rgba(46,255,0,255)
				// Same layout as argb(), but alpha is the last value.
				if( l != 3 ) return black;
				byte r = byte.Parse(css.Slice(5, csv[0]));
				byte g = byte.Parse(css.Slice(csv[0]+1, csv[1]));
				byte b = byte.Parse(css.Slice(csv[1]+1, csv[2]));
				byte a = byte.Parse(css.Slice(csv[2]+1, p));
				return new Color32(r, g, b, a);
			} else if( css.IndexOf("rgb(") == 0 ) { // ex. rgb(46,255,0)
				// Needs exactly two commas. The 4 skips "rgb(", and alpha is fixed at 255.
				if( l != 2 ) return black;
				byte r = byte.Parse(css.Slice(4, csv[0]));
				byte g = byte.Parse(css.Slice(csv[0]+1, csv[1]));
				byte b = byte.Parse(css.Slice(csv[1]+1, p));
				return new Color32(r, g, b, 0xFF);
			}
			return black;
		}

		/// <summary>
		/// Gives eight digits with alpha first, so r=255, g=0, b=128, a=64 gives "40FF0080".
		/// Hex2ARGB reads this back.
		/// </summary>
		public static string ARGB2Hex( Color32 color )
		{
			return
			   color.a.ToString("X2") +
			   color.r.ToString("X2") +
			   color.g.ToString("X2") +
			   color.b.ToString("X2");
		}

		/// <summary>
		/// Takes an optional leading '#' and reads the first eight digits. Any digits past eight
		/// are ignored, and fewer than eight throws.
		/// </summary>
		public static Color32 Hex2ARGB( string hex )
		{
			if( hex.IndexOf("#") == 0 ) hex = hex.Substring(1);
			byte a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte r = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r, g, b, a);
		}

		public static string RGB2Hex( Color32 color )
		{
			return
				color.r.ToString("X2") +
				color.g.ToString("X2") +
				color.b.ToString("X2");
		}

		/// <summary>
		/// Reads the first six digits and returns an opaque color.
		/// </summary>
		public static Color32 Hex2RGB( string hex )
		{
			if( hex.IndexOf("#") == 0 ) hex = hex.Substring(1);
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r, g, b, 0xFF);
		}

		public static string RGBA2Hex( Color32 color )
		{
			return
				color.r.ToString("X2") +
				color.g.ToString("X2") +
				color.b.ToString("X2") +
				color.a.ToString("X2");
		}

		/// <summary>
		/// Alpha comes last here, matching RGBA2Hex, while Hex2ARGB reads alpha first.
		/// </summary>
		public static Color32 Hex2RGBA( string hex )
		{
			if( hex.IndexOf("#") == 0 ) hex = hex.Substring(1);
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r, g, b, a);
		}

	}
}
