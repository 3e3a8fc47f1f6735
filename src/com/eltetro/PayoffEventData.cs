/*
 * Data passed with payoff events: a view, a transform, a velocity, a score and a prefab, left at
 * defaults until the sender fills them.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using com.eltetro;


namespace com.eltetro
{
	public class PayoffEventData
	{
		public View view;
		public Transform transform;
		public Vector3 velocityValue;
		public float score;
		public UnityEngine.Object prefab;
		
		public PayoffEventData ()
		{
		}
	}
}
