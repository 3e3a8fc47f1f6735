/*
 * Background asset that adds a color to the base asset fields.
 */
using UnityEngine;

namespace com.eltetro
{
	public class PuzzleBackgroundVO : PuzzleAssetVO
	{
	  	public PuzzleBackgroundVO()
	  	{
	  	}

		public Color32 color { get; set; }

		public override PuzzleAssetVO CreateInstance()
		{
			return new PuzzleBackgroundVO();
		}

		public override PuzzleAssetVO Clone()
		{
			// The cast holds because the overridden CreateInstance makes base.Clone build a
			// PuzzleBackgroundVO. Color32 is a struct, so it is copied by value.
			PuzzleBackgroundVO clone = (PuzzleBackgroundVO)base.Clone();
			clone.color = color;
			return clone;
		}
		
		public override string ToString()
		{
			return base.ToString() + ", color: " + color.ToString();
		}
	}
}
