/*
 * Foreground asset with no fields of its own. Overriding CreateInstance makes the inherited Clone
 * return a PuzzleForegroundVO; its Clone and ToString add nothing else.
 */
using UnityEngine;

namespace com.eltetro
{
	public class PuzzleForegroundVO : PuzzleAssetVO
	{
	  	public PuzzleForegroundVO()
	  	{
	  	}

		public override PuzzleAssetVO CreateInstance()
		{
			return new PuzzleForegroundVO();
		}

		public override PuzzleAssetVO Clone()
		{
			PuzzleForegroundVO clone = (PuzzleForegroundVO)base.Clone();
			return clone;
		}
		
		public override string ToString()
		{
			return base.ToString() ;
		}
	}
}
