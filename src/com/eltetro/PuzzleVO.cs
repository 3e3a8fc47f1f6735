/*
 * Walks a puzzle's frames in list order, asking the current frame for each next piece and moving
 * on after a piece flagged last in frame. RemainingPieces is set from the frames' groups when
 * Frames is assigned and lowered for each drawn piece not placed directly on the board;
 * PuzzleFinished reports when it hits zero. Frames must be assigned before NextPiece.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.eltetro
{
	public class PuzzleVO
	{
		private List<PuzzleFrameVO> _frames;
		
		public int TotalPieces;
		public int RemainingPieces;

		private IEnumerator<PuzzleFrameVO> _framesEnumerator;
		
		public PuzzleVO()
		{
			CurrentFrameIndex = -1;
		}

		public string ID { get; set; }

		public Color32 SlotColor { get; set; }

		/// <summary>
		/// Always reports IPAD_HD; assignments only log.
		/// </summary>
		public Resolution Resolution
        {
		    get { return Resolution.IPAD_HD; }
		    set { Debug.Log("# BUG! Stupid setter that does NOTHING is called!"); }
		}
		
		public void Reset ()
		{
			if(null!=_framesEnumerator)
				_framesEnumerator.Reset ();

			RemainingPieces = TotalPieces;
			CurrentFrameIndex = -1;
			CurrentFrame = null;

			if(null != _frames)
			{
				foreach(PuzzleFrameVO frame in _frames)
				{
					frame.Reset ();
				}
			}
		}
	
		/// <summary>
		/// The frame changes on the first call and after a piece carrying LastInFrame, so the call
		/// after a frame's final piece starts the next frame; returns null once frames run out.
		/// </summary>
		public PuzzlePieceVO NextPiece()
		{
			PuzzlePieceVO piece = null;
			
			if(CurrentFrameIndex == -1 || (CurrentPiece != null && CurrentPiece.LastInFrame))
			{
				CurrentFrame = GetNextFrame ();
			}
			
			if(CurrentFrame != null)
			{
				piece = CurrentFrame.NextPiece ();
				if(piece != null && !piece.DirectToBoard)
					RemainingPieces--;
			}
			
			if(null == piece)
			{
				Debug.Log ("# BUG! - We have no next piece!");
                Debug.Log ("# CurrentFrameIndex = " + CurrentFrameIndex);
                Debug.Log ("# CurrentFrame = " + CurrentFrame);
			}
			
			return piece;
		}
		
		
		/// <summary>
		/// Sums CountGamePieces over each frame's groups and also stores the sum in
		/// RemainingPieces.
		/// </summary>
		private int BruteCountPieces ()
		{
			int count = 0;
			foreach(PuzzleFrameVO frame in _frames)
			{
				foreach(PuzzleGroupVO group in frame.Groups)
				{
					count += group.CountGamePieces ();
				}
			}
			
			RemainingPieces = count;
			
			return count;
		}
		
		public bool PuzzleFinished()
		{
			if(RemainingPieces == 0)
				return true;

			return false;
		}

		private PuzzleFrameVO GetNextFrame()
		{
            // Sends the index of the frame being left, so -1 before the first; it is sent even
            // when no frame follows.
            GameScene.BOARD.contextDispatcher.Dispatch ("WillLoadNextFrame", CurrentFrameIndex);
			PuzzleFrameVO frame = null;
			if(_framesEnumerator.MoveNext ())
			{
				CurrentFrameIndex += 1;
				frame = _framesEnumerator.Current;
			}
			
			return frame;
		}

		public PuzzleFrameVO CurrentFrame { get; private set; }
		public int CurrentFrameIndex { get; private set; } 
		
		public List<PuzzleBackgroundVO> Backgrounds { get; set; }
		
		public List<PuzzleForegroundVO> Foregrounds { get; set; }
		
		public List<PuzzleFrameVO> Frames
		{
			get{ return _frames; }
			set {
				_frames = value;
				_framesEnumerator = _frames.GetEnumerator ();
				CurrentFrameIndex = -1;
				TotalPieces = BruteCountPieces ();
			}
		}
		
		public PuzzleGroupVO CurrentGroup
		{
			get{ return null == CurrentFrame ? null : CurrentFrame.CurrentGroup; }
		}
		
		public PuzzlePieceVO CurrentPiece
		{
			get{ return null == CurrentFrame ? null : CurrentFrame.CurrentPiece; }
		}
		
		public int CurrentPieceIndex
		{
			get{ return null == CurrentFrame ? -1 : CurrentFrame.CurrentPieceIndex; }
		}
		
		public List<PuzzlePieceVO> CurrentSlots
		{
			get{ return null == CurrentFrame ? null : CurrentFrame.CurrentSlots; }
		}
		
		public override string ToString ()
		{
			return base.ToString () + " id: " + ID + ", frames: " + _frames;
		}
	}
}
