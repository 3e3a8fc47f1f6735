/*
 * Data for one puzzle piece: its place in the group order, how it is placed, and flags for its
 * position within its group and frame. The position flags are written only through SetGroupInfo
 * and SetFrameInfo, and Clone copies every property declared here onto a fresh instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace com.eltetro
{
	public class PuzzlePieceVO : PuzzleAssetVO
	{
		public PuzzlePieceVO ()
		{

		}

		/// <summary>
		/// -1 marks a piece with no fixed place, which PuzzleGroupVO.Pieces shuffles into a free
		/// index; other values are the index it takes.
		/// </summary>
		public int Order { get; set; }
		/// <summary>
		/// Such pieces are left out of CountGamePieces and bypass the frame's slot queue.
		/// </summary>
		public bool DirectToBoard { get; set; }
		
		public bool SoundOverride { get; set; }
		public string FrameID 	{ get; private set; }
		public bool FirstInFrame { get; private set; }
		public bool LastInFrame { get; private set; }

		public string GroupID { get; private set; }
		public bool FirstInGroup { get; private set; }
		public bool LastInGroup { get; private set; }

		public bool Removeable { get; set; }

		public int ZOrder { get; set; }
		
		override public PuzzleAssetVO CreateInstance()
		{
			return new PuzzlePieceVO ();
		}

		public void SetFrameInfo (string frameId, bool firstInFrame = false, bool lastInFrame = false)
		{
			FrameID =frameId;
			FirstInFrame = firstInFrame;
			LastInFrame = lastInFrame;
		}
		
		public void SetGroupInfo (string groupId, bool firstInGroup = false, bool lastInGroup = false)
		{
			GroupID = groupId;
			FirstInGroup = firstInGroup;
			LastInGroup = lastInGroup;
		}

		override public PuzzleAssetVO Clone()
		{

			PuzzlePieceVO vo = (PuzzlePieceVO)base.Clone ();
			vo.Order = Order;
			vo.DirectToBoard = DirectToBoard;
			vo.SetFrameInfo (FrameID, FirstInFrame, LastInFrame);
			vo.SetGroupInfo (GroupID, FirstInGroup, LastInGroup);
			vo.SoundOverride = SoundOverride;

			vo.Removeable = Removeable;

			vo.ZOrder = ZOrder;

			return vo;
		}
		
		override public string ToString()
		{
			return base.ToString () + ", order: " + Order;
		}
	}
	
	
	
	/// <summary>
	/// Orders pieces by ascending Order; equal orders compare as equal.
	/// </summary>
	public class SortOnPieceOrder : IComparer<PuzzlePieceVO>
	{
		public SortOnPieceOrder(){
			
		}
		
		public int Compare (PuzzlePieceVO a, PuzzlePieceVO b)
		{
			if(a.Order > b.Order)
			{
				return 1;
			}
			else if (a.Order < b.Order)
			{
				return -1;
				
			}
			return 0; // Return zero if they are equal
		}
	}
}
