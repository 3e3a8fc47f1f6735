/*
 * Attaches a fading trail to a jelly view so the jelly paints as it moves. The event data is read
 * as SubmarinePayoffEventData. The jelly's next material is used on a child "Paint" object that
 * carries a TrailRenderer.
 */
using UnityEngine;

using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using Assets.scripts.events;
using PathologicalGames;

using com.calbevio.umbilical;
using Assets.scripts.view.simpleclasses;

namespace com.eltetro
{
	/// <summary>
	/// create a new trailrenderer off the jelly and paint with it
	/// </summary>
	public class PaintCommand : EventCommand 
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject view {get; set;}
		
		public override void Execute()
		{
			CreatePaint ();

		}

		private void CreatePaint ()
		{
			SubmarinePayoffEventData data = evt.data as SubmarinePayoffEventData;
			Material paint = data.jellyView.GetNextMaterial ();
			GameObject go = new GameObject("Paint");
			go.transform.position = data.jellyView.transform.position;
			go.transform.parent = data.jellyView.transform;
			// The local offset sets the final placement: 4 units down and 4 units back along z
			// from the jelly's origin.
			go.transform.localPosition = new Vector3(0,-4,-4);
			TrailRenderer tw = go.AddComponent<TrailRenderer>();
			// Width falls back to 150 when paintWidth is zero or negative. For example, 0 gives
			// 150 and 20 gives 20. The trail tapers to 0 and each point lasts 3 seconds.
			tw.startWidth = (data.paintWidth > 0)?data.paintWidth:150;
			tw.endWidth=0;
			tw.time = 3;
			tw.material = paint;
			// With autodestruct on, Unity removes the Paint object once its trail has been empty
			// for the trail time, so nothing here has to clean it up.
			tw.autodestruct = true;
			
		}
	}
}
