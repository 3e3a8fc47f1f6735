/*
 * Loads a puzzle definition from an XML text asset in Resources and builds a PuzzleVO tree from
 * it. Both load methods build the path puzzles/<id>/config plus an aspect-ratio suffix, fall back
 * to the plain config when that variant is missing, parse the text and pass the root to
 * createPuzzle. One returns the puzzle; the other dispatches it as AsyncEvent.SUCCESS. Frames and
 * nested groups recurse through addPuzzleGroupData, and every asset node passes through
 * addPuzzleAssetData for the shared attributes. Missing attributes get defaults, and present ones
 * that are malformed make the parse calls throw.
 */
using System;

namespace com.eltetro
{
	public class XMLPuzzleService : IPuzzleService
	{
		/// <summary>
		/// The prefix is relative to a Resources folder and ends in a slash so the id can be
		/// appended directly.
		/// </summary>
		private string puzzlesBasePath = "puzzles/";
		
		[Inject]
		public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher { get; set; }
		
		public XMLPuzzleService ()
		{
		}

        /// <summary>
        /// Matches the screen aspect ratio within 0.1: 960x640 gives 1.5, so "~3by2"; 1024x768
        /// gives 1.333, so ""; 1920x1080 gives 1.778, so "~16by9"; portrait 640x960 gives 0.667, so
        /// "". The 3:2 check comes first, so ratios from 1.4 to about 1.433, which also lie near
        /// 4:3, get "~3by2".
        /// </summary>
        private static string platformSuffix
        {
            get
            {
                float aspectRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
                if (UnityEngine.Mathf.Abs(aspectRatio - 1.5f) < 0.1f)
                {
                    return "~3by2";
                }
                else if (UnityEngine.Mathf.Abs(aspectRatio - 4f/3f) < 0.1f)
                {
                    return "";
                }
                else if (UnityEngine.Mathf.Abs(aspectRatio - 16f/9f) < 0.1f)
                {
                    return "~16by9";
                }
                else
                {
                    return "";
                }
            }
        }

		public PuzzleVO LoadPuzzleWithoutEventShitAndStuff(string id)
		{
            // For id "reef" on a 16:9 screen this gives "puzzles/reef/config~16by9".
            string path = puzzlesBasePath + id + "/config" + platformSuffix;
            UnityEngine.TextAsset xml = UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

            // Only the path is reset here; the Load below runs in both cases, loading the variant
            // again when it exists or the plain config when it does not.
            if (xml == null)
            {
                path = puzzlesBasePath + id + "/config";
            }
            xml = UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
			
            var parser = new XMLParser ();
            // If neither asset exists, xml is null and reading xml.text throws before any puzzle
            // is built.
            XMLNode root = parser.Parse (xml.text);
			
			PuzzleVO puzzle = createPuzzle (root);
			// The ID comes from the requested id, not from the XML.
			puzzle.ID = id;
			
			return puzzle;
		}
		
		public void loadPuzzle (string id)
		{
            // This builds the same path and fallback as LoadPuzzleWithoutEventShitAndStuff.
            string path = puzzlesBasePath + id + "/config" + platformSuffix;
            UnityEngine.TextAsset xml = UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

            if (xml == null)
            {
                path = puzzlesBasePath + id + "/config";
            }
            xml = UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

            var parser = new XMLParser ();
            XMLNode root = parser.Parse (xml.text);
			
			PuzzleVO puzzle = createPuzzle (root);
			puzzle.ID = id;
			
			// The only result is this SUCCESS event; an exception from loading or parsing leaves
			// the method before the dispatch.
			dispatcher.Dispatch (AsyncEvent.SUCCESS, puzzle);
		}
		
		private PuzzleVO createPuzzle (XMLNode puzzleData)
		{
			PuzzleVO puzzle = new PuzzleVO ();
			
			string slotColor = puzzleData.GetValue ("puzzle>0>@slot-color");
			// A missing slot-color falls back to rgb(153,153,153).
			puzzle.SlotColor = slotColor == null ? ColorUtil.Parse ("rgb(153,153,153)") : ColorUtil.Parse (slotColor);
			
			string resolutionID = puzzleData.GetValue ("puzzle>0>resolution>0>@id");
			puzzle.Resolution = Resolution.getById (resolutionID);
	
			XMLNodeList backgroundsData = puzzleData.GetNodeList ("puzzle>0>resolution>0>background");
			// Backgrounds, foregrounds and frames are all read from the first resolution element.
			puzzle.Backgrounds = createPuzzleBackgroundList (backgroundsData);
			
			XMLNodeList foregroundsData = puzzleData.GetNodeList ("puzzle>0>resolution>0>foreground");
			puzzle.Foregrounds = createPuzzleForegroundList (foregroundsData);
			
			XMLNodeList framesData = puzzleData.GetNodeList ("puzzle>0>resolution>0>frames>0>frame");
			puzzle.Frames = createPuzzleFrameList (framesData);
			
			return puzzle;
		}
		
		private System.Collections.Generic.List<PuzzleBackgroundVO> createPuzzleBackgroundList (XMLNodeList backgroundsData)
		{
			System.Collections.Generic.List<PuzzleBackgroundVO> list = new System.Collections.Generic.List<PuzzleBackgroundVO> ();
			
			// A null node list gives an empty list rather than null.
			if (backgroundsData != null)
			{
				for (int i = 0; i < backgroundsData.Count; i++)
				{
					XMLNode b = backgroundsData [i] as XMLNode;
					list.Add (createPuzzleBackground (b));
				}
			}
			
			return list;
		}
		
		private PuzzleBackgroundVO createPuzzleBackground (XMLNode backgroundData)
		{
			PuzzleBackgroundVO background = new PuzzleBackgroundVO ();
			addPuzzleAssetData (background, backgroundData);
			
			string color = backgroundData.GetValue ("@color");
			// A missing color attribute makes the background black.
			background.color = color == null ? (UnityEngine.Color32)UnityEngine.Color.black : ColorUtil.Parse(color);
			
			return background;
		}
		
		private System.Collections.Generic.List<PuzzleForegroundVO> createPuzzleForegroundList (XMLNodeList foregroundsData)
		{
			System.Collections.Generic.List<PuzzleForegroundVO> list = new System.Collections.Generic.List<PuzzleForegroundVO> ();
			
			if (foregroundsData != null)
			{
				for (int i = 0; i < foregroundsData.Count; i++)
				{
					XMLNode f = foregroundsData [i] as XMLNode;
					list.Add (createPuzzleForeground (f));
				}
			}
			
			return list;
		}
		
		private PuzzleForegroundVO createPuzzleForeground (XMLNode foregroundData)
		{
			PuzzleForegroundVO foreground = new PuzzleForegroundVO ();
			addPuzzleAssetData (foreground, foregroundData);
			
			return foreground;
		}
		
		private System.Collections.Generic.List<PuzzleFrameVO> createPuzzleFrameList (XMLNodeList framesData)
		{
			System.Collections.Generic.List<PuzzleFrameVO> list = new System.Collections.Generic.List<PuzzleFrameVO> ();
				
			// This loop has no null check, unlike the background, foreground, group and piece
			// builders, so framesData must not be null.
			for (int i = 0; i < framesData.Count; i++)
			{
				XMLNode f = framesData [i] as XMLNode;
				list.Add (createPuzzleFrame (f));
			}
				
			return list;
		}
		
		private PuzzleFrameVO createPuzzleFrame (XMLNode frameData)
		{
			PuzzleFrameVO frame = new PuzzleFrameVO ();
			// Frames go through the group parser, so each frame gets the asset fields, the
			// ignore-replace flag, nested groups and pieces.
			addPuzzleGroupData (frame, frameData);
			
			return frame;
		}
		
		private System.Collections.Generic.List<PuzzleGroupVO> createPuzzleGroupList (XMLNodeList groupsData)
		{
			System.Collections.Generic.List<PuzzleGroupVO> list = new System.Collections.Generic.List<PuzzleGroupVO>();
			
			if (groupsData != null)
			{
				for (int i = 0; i < groupsData.Count; i++)
				{
					XMLNode g = groupsData [i] as XMLNode;
					list.Add (createPuzzleGroup (g));
				}
			}
			
			return list;
		}
		
		private PuzzleGroupVO createPuzzleGroup (XMLNode groupData)
		{
			PuzzleGroupVO group = new PuzzleGroupVO ();
			addPuzzleGroupData (group, groupData);
			
			return group;
		}
		
		private void addPuzzleGroupData (PuzzleGroupVO group, XMLNode groupData)
		{
			addPuzzleAssetData (group, groupData);
	
			string ignoreReplace = groupData.GetValue ("@ignore-replace");
			// Boolean.Parse accepts "true" or "false" in any case and throws FormatException on
			// other text; a missing attribute gives false.
			group.IgnoreReplace = ignoreReplace != null && Boolean.Parse (ignoreReplace);
			
			XMLNodeList groupsData = groupData.GetNodeList ("group");
			// Nested group elements recurse through createPuzzleGroupList, createPuzzleGroup and
			// back here, as deep as the XML nests them.
			group.Groups = createPuzzleGroupList (groupsData);
			
			XMLNodeList piecesData = groupData.GetNodeList ("piece");
			group.Pieces = createPuzzlePieceList (piecesData);
		}
		
		private System.Collections.Generic.List<PuzzlePieceVO> createPuzzlePieceList (XMLNodeList piecesData)
		{
			System.Collections.Generic.List<PuzzlePieceVO> list = new System.Collections.Generic.List<PuzzlePieceVO>();
						
			if (piecesData != null)
			{
				for (int i = 0; i < piecesData.Count; i++)
				{
					XMLNode p = piecesData [i] as XMLNode;
					list.Add (createPuzzlePiece (p));
				}

				// The sort runs after all pieces are built; a piece without an order attribute has
				// Order -1.
				list.Sort (new SortOnPieceOrder ());
			}
			
			return list;
		}
		
		private PuzzlePieceVO createPuzzlePiece (XMLNode pieceData)
		{
			PuzzlePieceVO piece = new PuzzlePieceVO ();
			addPuzzlePieceData (piece, pieceData);
			
			return piece;
		}
	
		private void addPuzzlePieceData (PuzzlePieceVO piece, XMLNode pieceData)
		{
			addPuzzleAssetData (piece, pieceData);

			string order = pieceData.GetValue ("@order");
			// A missing order gives -1, and text that is not an integer makes int.Parse throw.
			piece.Order = order == null ? -1 : int.Parse (order);
			
			string directToBoard = pieceData.GetValue ("@direct-to-board");
			piece.DirectToBoard = directToBoard != null && Boolean.Parse (directToBoard);
			
			string soundOverride = pieceData.GetValue ("@soundoverride");
			piece.SoundOverride = soundOverride != null && Boolean.Parse (soundOverride);

			string removable = pieceData.GetValue ("@removable");
			piece.Removeable = removable != null && Boolean.Parse(removable);
			
			string zorder = pieceData.GetValue("@zorder");
			// A missing zorder gives 0.
			piece.ZOrder = zorder == null ? 0 : int.Parse(zorder);
		}
	
		private void addPuzzleAssetData (PuzzleAssetVO asset, XMLNode assetData)
		{
			// The ID is null when the id attribute is absent.
			asset.ID = assetData.GetValue ("@id");
			
			string x = assetData.GetValue ("@x");
			// float.Parse uses the invariant culture, so the XML uses '.' as the decimal separator
			// on every device.
			asset.X = x == null ? 0 : float.Parse (x, System.Globalization.CultureInfo.InvariantCulture);
			
			string y = assetData.GetValue ("@y");
			asset.Y = y == null ? 0 : float.Parse (y, System.Globalization.CultureInfo.InvariantCulture);
			
			string width = assetData.GetValue ("@width");
			asset.Width = width == null ? 0 : float.Parse (width, System.Globalization.CultureInfo.InvariantCulture);
			
			string height = assetData.GetValue ("@height");
			asset.Height = height == null ? 0 : float.Parse (height, System.Globalization.CultureInfo.InvariantCulture);

			string delay = assetData.GetValue ("@delay");
			// Unlike position and size, which default to 0, a missing delay gives 0.5.
			asset.Delay = delay == null ? 0.5f : float.Parse (delay, System.Globalization.CultureInfo.InvariantCulture);
			
			string pause = assetData.GetValue ("@pause");
			asset.Pause = pause != null && Boolean.Parse (pause);
			
			string muted = assetData.GetValue("@silent");
			// The XML attribute is named "silent"; missing gives false.
			asset.Silent = muted != null && Boolean.Parse(muted);
		}
	}
}
