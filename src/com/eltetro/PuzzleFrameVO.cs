/*
 * Serves a frame's pieces one at a time through a small queue of slots. Setting Groups files every
 * nested group by depth, deepest first. NextPiece draws from a randomly chosen group at the
 * current depth, moves to the next depth when that one empties, and falls back to the frame's own
 * pieces once the depth groups yield nothing. Each drawn piece sits in a slot with a cloned
 * snapshot of its group, and the front slot's piece is the one handed out.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace com.eltetro
{
	public class PuzzleFrameVO : PuzzleGroupVO
	{
		private const int MaxSlots = 4;

		public PuzzleFrameVO ()
		{

		}

		/// <summary>
		/// Groups keyed by DepthInFrame, built by MapGroupDepth; _depthGroupsKeys holds the same
		/// keys from deepest to shallowest, and the enumerator walks them in that order.
		/// </summary>
		protected Dictionary<int, List<PuzzleGroupVO>> _depthGroupsMap; 
		protected List<int> _depthGroupsKeys;
		protected IEnumerator<int> _depthGroupsKeyEnumerator;
		/// <summary>
		/// Working copy of the groups at the current depth, shrinking as groups finish; null means
		/// no depth has been entered since Groups was set or Reset ran.
		/// </summary>
		protected List<PuzzleGroupVO> _currentDepthGroups;
		protected PuzzleGroupVO _currentDepthGroup;
		/// <summary>
		/// Parallel to _currentSlots: entry i is the live piece whose group snapshot sits in slot
		/// i, and both lists drop their front entry together.
		/// </summary>
		protected List<PuzzlePieceVO> _currentSlotPieces;

		private List<PuzzleSlotVO> _currentSlots;
        protected int _groupDepthKeysIndex = -1;
        protected int _currentDepthGroupIndex = -1;
        
        /// <summary>
        /// Resets the pieces and nested groups through the base class, then the depth walk and slot
        /// queue, so the next NextPiece starts over and marks its piece first in frame.
        /// </summary>
        public override void Reset ()
		{
			base.Reset ();

			if(null != _depthGroupsKeyEnumerator)
				_depthGroupsKeyEnumerator.Reset ();
			
			_groupDepthKeysIndex = -1;
			_currentDepthGroupIndex = -1;
			_currentDepthGroup = null;
			_currentDepthGroups = null;

			if(null != _currentSlotPieces)
				_currentSlotPieces.Clear();
            
            if(null != _currentSlots)
                _currentSlots.Clear ();
		}

		/// <summary>
		/// The first call draws at once; later calls retire the front slot, which held the previous
		/// piece, and draw here only when the current depth has no groups left. A DirectToBoard
		/// piece bypasses the queue; otherwise PackSlots tops it up and the front slot's piece is
		/// returned.
		/// </summary>
		public override PuzzlePieceVO NextPiece ()
		{
            PuzzleGroupVO slotGroup = null;
            if(null == _currentDepthGroups)
            {
               slotGroup = GetNextPiecesGroup ();
            }
            else if(_currentSlots.Count > 0)
            {
                _currentSlots.RemoveAt (0);
                _currentSlotPieces.RemoveAt (0);

                if(_currentDepthGroups.Count == 0)
                {
                    slotGroup = GetNextPiecesGroup ();
                }
            }

            if(null != slotGroup)
            {
                if(null == slotGroup.CurrentPiece)
                {
                    Debug.Log ("# BUG! Group was selected, but has no CurrentPiece!");
                    return null;
                }

                if(slotGroup.CurrentPiece.DirectToBoard)
                {
                    // The frame is never stored as its own CurrentGroup, so CurrentPiece falls
                    // back to the base class for it.
                    if(slotGroup != this)
                        CurrentGroup = slotGroup;

                    return slotGroup.CurrentPiece;

                }
            }
            else
            {
                Debug.LogWarning ("# BUG! - nextPieceGroup is NULL!");
            }

            PackSlots (slotGroup);

            PuzzleSlotVO slotVO = _currentSlots.Count > 0 ? _currentSlots [0] : null;
            PuzzlePieceVO piece = null == slotVO ? null : slotVO.Piece;

            if(null != piece && _groups.Count == 0)
            {
                bool firstInGroup = piece.FirstInGroup;
                bool lastInGroup = piece.LastInGroup;
                piece.SetFrameInfo (ID, firstInGroup, lastInGroup);
            }
            
            if(null != piece)
            {
                // CurrentGroup becomes the slot's cloned group, and the returned piece is that
                // snapshot's copy, not the instance listed in CurrentSlots.
                CurrentGroup = slotVO.Group;
            }

            return piece;
		}

        /// <summary>
        /// Returns the group whose CurrentPiece was just drawn: the chosen depth group, or the
        /// frame itself after drawing its own next piece when the depth groups yield nothing.
        /// </summary>
        private PuzzleGroupVO GetNextPiecesGroup ()
        {
            PuzzlePieceVO pieceVO = MoveToNextDepthGroupIfNeededAndSelectNextPieceFromThere ();
            if(null == pieceVO)
            {
                base.NextPiece ();
                return this;
            }
            
            return _currentDepthGroup;
        }


		/// <summary>
		/// Fills the queue up to the larger of the groups left at this depth and the most unordered
		/// pieces any of them still has, capped at MaxSlots. Example: groups with 2, 5 and 1
		/// unordered pieces left and one slot held give max(3, 5) = 5, capped to 4, so three slots
		/// are added.
		/// </summary>
		protected void PackSlots(PuzzleGroupVO slotGroup)
		{
			if(null == _currentDepthGroups)
				return;

			int deepestGroupSize = 0;
            foreach(PuzzleGroupVO group in _currentDepthGroups)
			{
                if(group.UnorderedPiecesLeftCount > deepestGroupSize)
					deepestGroupSize = group.UnorderedPiecesLeftCount;
			}

            int count = Mathf.Max (_currentDepthGroups.Count, deepestGroupSize);
            count = Mathf.Min (count, MaxSlots);
            
            // A zero target still yields one slot when the frame has own pieces or the given group
            // holds a piece, regardless of slots already held.
            if(0 == count)
            {
                if(Pieces.Count > 0 || null != slotGroup.CurrentPiece)
                {
                    count = 1;
                }
                else
                    return;
            }
            else
                count -= _currentSlots.Count;

			for(int i = 0; i < count; i++)
			{
               slotGroup = (0 == i && null != slotGroup) ? slotGroup : GetNextPiecesGroup ();
			   AddSlot (slotGroup);
			}
            
            string ids = string.Empty;
            for(int i = 0; i < _currentSlots.Count; i++)
            {
                ids += null != _currentSlots[i].Piece ? " " + _currentSlots[i].Piece.ID : string.Empty;
            }
        }

		
        /// <summary>
        /// The clone keeps the piece the slot holds even after the live group moves on; a group
        /// with no current piece adds nothing, keeping both slot lists the same length.
        /// </summary>
        protected void AddSlot (PuzzleGroupVO slotGroup)
        {
            if(null != slotGroup.CurrentPiece)
            {
                PuzzleSlotVO slotVO = new PuzzleSlotVO ();
                slotVO.Group = (PuzzleGroupVO)slotGroup.Clone ();
                _currentSlots.Add (slotVO);

                _currentSlotPieces.Add (slotGroup.CurrentPiece);
            }
        }

		/// <summary>
		/// Enters the next depth when the current one is null or empty, drops exhausted groups,
		/// then draws from a random group. First in frame is set only on the first entry after
		/// Groups or Reset. When the draw empties the depth, the piece is last in frame if this is
		/// the shallowest key, or if no group from this depth on has an undrawn piece.
		/// </summary>
		protected PuzzlePieceVO MoveToNextDepthGroupIfNeededAndSelectNextPieceFromThere()
		{
			PuzzlePieceVO pieceVO = null;
			bool firstInFrame = false;
			bool lastInFrame = false;

			if(null == _currentDepthGroups || _currentDepthGroups.Count == 0)
			{
				if(null == _currentDepthGroups)
					firstInFrame = true;
				
				if(_depthGroupsKeyEnumerator.MoveNext())
				{
                    _groupDepthKeysIndex++;
					_currentDepthGroups = new List<PuzzleGroupVO> (_depthGroupsMap [_depthGroupsKeyEnumerator.Current]);
				}
			}
            
            for(int i = 0; null != _currentDepthGroups && i < _currentDepthGroups.Count; i++)
            {
                if(_currentDepthGroups[i].PiecesLeft() == 0)
                {
                    _currentDepthGroups.RemoveAt (i);
                    i--;
                }
            }
            
            if(null != _currentDepthGroups && _currentDepthGroups.Count == 0)
                Debug.LogWarning ("_currentDepthGroups is EMPTY! - Puzzle may get stuck now...");

			if(null != _currentDepthGroups && _currentDepthGroups.Count > 0)
			{
				_currentDepthGroupIndex = UnityEngine.Random.Range (0, _currentDepthGroups.Count);
				
				_currentDepthGroup = _currentDepthGroups [_currentDepthGroupIndex];
				pieceVO = _currentDepthGroup.NextPiece ();
				
				if(null != pieceVO && pieceVO.LastInGroup)
				{
					_currentDepthGroups.Remove (_currentDepthGroup);
				}
				
				if(_currentDepthGroups.Count == 0)
				{
					if(_depthGroupsKeyEnumerator.Current == _depthGroupsKeys [_depthGroupsKeys.Count - 1])
					{
						lastInFrame = true;
					}
					else
					{
						Debug.LogWarning ("# BUG! - It's no the last group, so lets go on!");
                        lastInFrame = true;
                        
                        // A group counts as finished once CurrentPieceIndex reaches Pieces.Count -
                        // 1; the break leaves only the inner loop.
                        for(int i = _groupDepthKeysIndex; i < _depthGroupsKeys.Count; i++)
                        {
                            int key = _depthGroupsKeys[i];
                            List<PuzzleGroupVO> groups = _depthGroupsMap [key];
                            foreach(PuzzleGroupVO group in groups)
                            {
                                if(group.CurrentPieceIndex < group.Pieces.Count - 1)
                                {
                                    lastInFrame = false;
                                    break;
                                }
                            }
                        }
					}
				}
			}
			
			if(null != pieceVO)
				pieceVO.SetFrameInfo (ID, firstInFrame, lastInFrame);
			
			return pieceVO;
		}

		/// <summary>
		/// Must be set before NextPiece, which relies on the key enumerator and slot lists created
		/// here.
		/// </summary>
		override public List<PuzzleGroupVO> Groups
		{
			get{ return _groups; }
			set
			{
				_groups = value;
				_depthGroupsMap = new Dictionary<int, List<PuzzleGroupVO>> ();
				MapGroupDepth (this);
				
				_depthGroupsKeys = new List<int> (_depthGroupsMap.Keys);
				_depthGroupsKeys.Sort ();
                // Sorting then reversing puts the deepest first: depths {1, 2, 3} become [3, 2,
                // 1].
                _depthGroupsKeys.Reverse ();
				_depthGroupsKeyEnumerator = _depthGroupsKeys.GetEnumerator ();
				
                _currentSlots = 				new List<PuzzleSlotVO>();
                _currentSlotPieces = new List<PuzzlePieceVO>();
			}
		}
		

		/// <summary>
		/// Gives each non-frame group a depth one above its parent's and files it under that depth;
		/// with the frame at 0, its groups land under 1 and theirs under 2. Every visited group
		/// needs a non-null Groups list.
		/// </summary>
		protected void MapGroupDepth(PuzzleGroupVO group)
		{
			if(null == group)
				return;
			
			if(!(group is PuzzleFrameVO))
			{
				group.DepthInFrame += 1;
				if(!_depthGroupsMap.ContainsKey (group.DepthInFrame))
				   _depthGroupsMap [group.DepthInFrame] = new List<PuzzleGroupVO> ();
                
                _depthGroupsMap [group.DepthInFrame].Add (group);
			}
            
            Debug.Log ("# DepthInFrame for group.ID[" + group.ID + "] = " + group.DepthInFrame);
            
			foreach(PuzzleGroupVO subGroup in group.Groups)
			{
				subGroup.DepthInFrame = group.DepthInFrame;
				MapGroupDepth (subGroup);
			}
		}

		public PuzzleGroupVO CurrentGroup { get; protected set; }
		
		public override PuzzlePieceVO CurrentPiece
		{
			get{ return null == CurrentGroup ? base.CurrentPiece : CurrentGroup.CurrentPiece; }
		}
		
		public override int CurrentPieceIndex
		{
			get{ return null == CurrentGroup ? base.CurrentPieceIndex : CurrentGroup.CurrentPieceIndex; }
		}
		
		public virtual List<PuzzlePieceVO> CurrentSlots
		{
			get{ return _currentSlotPieces; }
		}

		override public PuzzleAssetVO CreateInstance()
		{
			return new PuzzleFrameVO ();
		}

		override public PuzzleAssetVO Clone ()
		{
			PuzzleFrameVO vo = (PuzzleFrameVO)base.Clone ();
			return vo;
		}
	}
	
	class PuzzleSlotVO
	{
		public PuzzleSlotVO ()
		{
		
		}

		public PuzzleGroupVO Group { get; set;}

		public PuzzlePieceVO Piece
		{
			get{ return null == Group ? null : Group.CurrentPiece; }
		}
		
		public int PieceIndexInGroup
		{
			get{ return null == Group ? -1 : Group.CurrentPieceIndex; }
		}
	}
}
