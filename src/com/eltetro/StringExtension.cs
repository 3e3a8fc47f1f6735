/*
 * Adds two string helpers: IndexesOf collects the start of every match that does not overlap an
 * earlier one, and Slice cuts from startIndex up to but not including endIndex, counting a
 * negative end from the back.
 */
using System;
using System.Collections.Generic;

using com.eltetro;

namespace com.eltetro
{
	
	public static class StringExtension
	{
		public static int[] IndexesOf(this string source, string value) {
			var results = new List<int>();
			var index = 0;

			while ((index = source.IndexOf(value, index)) != -1) {
				results.Add(index);
				index += value.Length;
			}

			return results.ToArray();
		}

		public static string Slice(this string source, int startIndex, int endIndex) {
		   // For example, "hello".Slice(1, -1) gives end 4 and length 3, which returns "ell".
		   if(endIndex < 0){ endIndex = source.Length + endIndex; }
		   int length = endIndex - startIndex;
		   return source.Substring(startIndex, length);
		}
	}
}
