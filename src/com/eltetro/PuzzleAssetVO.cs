/*
 * Base value object for a puzzle asset, holding an id, position, size, delay, and pause and silent
 * flags.
 */
using UnityEngine;

namespace com.eltetro
{
	public class PuzzleAssetVO
	{
	  	public PuzzleAssetVO()
	  	{
	  	}

		public string ID { get; set; }

		public float X { get; set; }
		public float Y { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }

		public float Delay {get;set;}
		public bool Pause { get; set; }
		public bool Silent { get; set; }

		public virtual PuzzleAssetVO CreateInstance()
		{
			return new PuzzleAssetVO();
		}

		/// <summary>
		/// Builds the copy through the virtual CreateInstance, so a subclass gets its own type back
		/// and only has to copy its extra fields.
		/// </summary>
		public virtual PuzzleAssetVO Clone()
		{
			PuzzleAssetVO clone = CreateInstance();
			clone.ID = ID;
			clone.X = X;
			clone.Y = Y;
			clone.Width = Width;
			clone.Height = Height;
			clone.Delay = Delay;
			clone.Pause = Pause;
			clone.Silent = Silent;
			return clone;
		}

		public override string ToString()
		{
			// Delay, Pause and Silent are left out of the text.
			return base.ToString() + " id: " + ID + ", x: " + X + " y: " + Y + ", width: " + Width + ", height: " + Height;
		}
	}
}
