/*
 * Holds a group's pieces and nested groups and hands the pieces out in a fixed order. Assigning
 * Pieces builds that order: pieces with an Order keep that index, the rest fill the free indexes
 * in shuffled order, and each is tagged first or last. NextPiece walks the result; Reset rewinds
 * without reshuffling, and Clone copies the tree keeping its position.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace com.eltetro
{
	public class PuzzleGroupVO : PuzzleAssetVO
	{
		protected List<PuzzleGroupVO> _groups;
		protected List<PuzzlePieceVO> _pieces;
		/// <summary>
		/// Unordered (Order == -1) pieces not yet drawn; set from _unorderedPiecesTotalCount by
		/// Pieces and Reset.
		/// </summary>
		protected int _unorderedPiecesLeftCount = 0;
		
		protected PuzzlePieceVO _currentPiece;
		/// <summary>
		/// Index of the last drawn piece, -1 before the first draw.
		/// </summary>
		protected int _currentPieceIndex = -1;
		
		protected IEnumerator<PuzzlePieceVO> _piecesEnumerator;
		
		protected int _unorderedPiecesTotalCount = 0;

		public PuzzleGroupVO ()
		{
		
		}

		public bool IgnoreReplace { get; set; }

		public int DepthInFrame { get; set; }

		virtual public List<PuzzleGroupVO> Groups
		{
			get{ return _groups; }
			set
			{
				_groups = value;
			}
		}

		virtual public List<PuzzlePieceVO> Pieces
		{
			get{ return _pieces; }
			// Example: A(-1), B(0), C(-1), D(3) puts B at 0 and D at 3; free indexes [1, 2]
			// shuffled to [2, 1] put A at 2 and C at 1, giving [B, C, A, D]. A piece whose Order
			// falls outside 0..Count-1 is not placed, and any index left null is dropped by the
			// Where filter.
			set 
			{ 
				List<PuzzlePieceVO> orderedPieces = new List<PuzzlePieceVO>();
				_unorderedPiecesTotalCount = 0;
				
				foreach(PuzzlePieceVO piece in value)
				{
					if(piece.Order != -1)
					{
						orderedPieces.Add (piece);
					}
					else
						_unorderedPiecesTotalCount++;
				}
				
				orderedPieces.Sort (new SortOnPieceOrder ());

				_unorderedPiecesLeftCount = _unorderedPiecesTotalCount;
				List<int> openSlots = new List<int>();
				PuzzlePieceVO[] sortedPieces = new PuzzlePieceVO[value.Count];

				for(int i = 0; i < value.Count; i++)
				{
					foreach(PuzzlePieceVO piece in orderedPieces)
					{
						if(piece.Order == i)
							sortedPieces[i] = piece;
					}
					
					if(sortedPieces[i] == null)
						openSlots.Add (i);
				}
				
				// Shuffling happens on every Pieces assignment, including inside Clone, where the
				// original order is restored afterwards.
				ListExtension.Shuffle (openSlots);
				
				for(int i = 0; i < value.Count; i++)
				{
					if(value[i].Order == -1)
					{
						sortedPieces[openSlots[0]] = value[i];
						openSlots.RemoveAt (0);
					}
				}
				
				_pieces = new List<PuzzlePieceVO> (sortedPieces.Where (p => p != null));

				_piecesEnumerator = _pieces.GetEnumerator ();
				_currentPieceIndex = -1;

				foreach(PuzzlePieceVO piece in _pieces)
				{
					// First and last follow the position after reordering, not Order.
					piece.SetGroupInfo (ID, piece == _pieces [0], piece == _pieces [_pieces.Count-1]);
				}
			}
		}
        
        virtual public int UnorderedPiecesLeftCount
        {
            get{ return _unorderedPiecesLeftCount; }
        }

		virtual public PuzzlePieceVO CurrentPiece{ get { return _currentPiece; } }
		virtual public int CurrentPieceIndex { get { return _currentPieceIndex; } }

		override public PuzzleAssetVO CreateInstance()
		{
			return new PuzzleGroupVO ();
		}

		/// <summary>
		/// Rewinds to before the first piece and restores the unordered count, keeping the last
		/// piece order; nested groups are reset too.
		/// </summary>
		virtual public void Reset ()
		{
			if(null != _piecesEnumerator)
				_piecesEnumerator.Reset ();

			_currentPieceIndex = -1;
			_unorderedPiecesLeftCount = _unorderedPiecesTotalCount;
			_currentPiece = null;

			if(null != _groups)
			{
				foreach(PuzzleGroupVO group in _groups)
				{
					group.Reset ();
				}
			}
		}

		/// <summary>
		/// Returns null once every piece is drawn, leaving CurrentPiece null and CurrentPieceIndex
		/// at the last index; Pieces must be set first.
		/// </summary>
		virtual public PuzzlePieceVO NextPiece()
		{
			_currentPiece = GetNextPiece ();
			return _currentPiece;
		}
	
		private PuzzlePieceVO GetNextPiece ()
		{
			PuzzlePieceVO piece = null;
			if(_piecesEnumerator.MoveNext ())
			{
				_currentPieceIndex ++;
				piece = _piecesEnumerator.Current;
				
				if(piece.Order == -1)
				{
					if(_unorderedPiecesLeftCount <= 0)
					{
						Debug.Log ("# BUG! Go fuck yourself! Why does this even happen?!");
					}
					
					_unorderedPiecesLeftCount --;
				}
			}
			
			return piece;
		}
		
		/// <summary>
		/// Five pieces with CurrentPieceIndex 1 (two drawn) leave 5 - 2 = 3.
		/// </summary>
		public int PiecesLeft()
		{
			return _pieces.Count - (_currentPieceIndex + 1);
		}
		
		/// <summary>
		/// Counts pieces not flagged DirectToBoard, recursing into nested groups; Pieces and Groups
		/// must be non-null.
		/// </summary>
		public int CountGamePieces()
		{
			int count = 0;
			foreach(PuzzlePieceVO piece in Pieces)
			{
				if(!piece.DirectToBoard)
					count ++;
			}
			
			foreach(PuzzleGroupVO group in Groups)
			{
				count += group.CountGamePieces ();
			}
			
			return count;
		}

		override public PuzzleAssetVO Clone()
		{
            PuzzleGroupVO vo = (PuzzleGroupVO)base.Clone ();
            vo.IgnoreReplace = IgnoreReplace;
			vo.DepthInFrame = DepthInFrame;
			
			List<PuzzleGroupVO> groups = new List<PuzzleGroupVO> ();
			foreach(PuzzleGroupVO group in _groups)
			{
				groups.Add ((PuzzleGroupVO)group.Clone ());
			}
			
			vo.Groups = groups;
			
			List<PuzzlePieceVO> pieces = new List<PuzzlePieceVO> ();
			foreach(PuzzlePieceVO piece in _pieces)
			{
				pieces.Add ((PuzzlePieceVO)piece.Clone ());
			}
			
			// Assigning Pieces reshuffles and resets the index and the enumerator, so the order,
			// the enumerator position and the index are restored afterwards.
			vo.Pieces = pieces;
			vo._pieces = pieces;
			vo._piecesEnumerator = pieces.GetEnumerator ();
			foreach(PuzzlePieceVO piece in pieces)
			{
				piece.SetGroupInfo (vo.ID, piece == pieces [0], piece == pieces [pieces.Count-1]);
			}
			// Moving CurrentPieceIndex + 1 times puts the enumerator on the current piece: index 2
			// means three moves, so the clone next draws piece 3.
			for(int i = 0; i <= _currentPieceIndex; i++)
				vo._piecesEnumerator.MoveNext ();
			vo._unorderedPiecesLeftCount = _unorderedPiecesLeftCount;
			
			// Cloned separately, so it is a different instance from the copy at the same index in
			// the cloned list.
			vo._currentPiece = null == _currentPiece ? null : (PuzzlePieceVO) _currentPiece.Clone ();
			vo._currentPieceIndex = _currentPieceIndex;
			
			Debug.LogWarning ("# PuzzleAssetVO - Clone() - BUG!");
			return vo;
		}
	}
}
