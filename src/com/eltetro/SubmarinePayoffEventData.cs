/*
 * Data passed with submarine payoff events: a jellyfish view and a paint width.
 */
using com.eltetro;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro
{
	public class SubmarinePayoffEventData
	{
		public JellyfishView jellyView;
		public float paintWidth; 
		
		public SubmarinePayoffEventData ()
		{
		}
	}
}
