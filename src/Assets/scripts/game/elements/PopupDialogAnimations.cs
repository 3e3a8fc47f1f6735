using System;
using UnityEngine;

namespace Assets.scripts.game.elements
{
	/// <summary>
	/// Pops a dialog up each time it is enabled: the dialog grows from nothing to its own scale.
	/// Dismiss shrinks it away again and then calls back.
	/// </summary>
	public class PopupDialogAnimations : MonoBehaviour
	{
		public float Duration = 0.3f;

		private Vector3 _shownScale;
		private bool _shownScaleKnown;

		private void OnEnable()
		{
			if (!_shownScaleKnown)
			{
				_shownScale = transform.localScale;
				_shownScaleKnown = true;
			}
			Go.killAllTweensWithTarget(transform);
			transform.localScale = Vector3.zero;
			Go.to(transform, Duration, new GoTweenConfig()
			      .scale(_shownScale)
			      .setEaseType(GoEaseType.BackOut));
		}

		public void Dismiss(Action done)
		{
			Go.killAllTweensWithTarget(transform);
			Go.to(transform, Duration, new GoTweenConfig()
			      .scale(Vector3.zero)
			      .setEaseType(GoEaseType.BackIn)
			      .onComplete(tween => done()));
		}
	}
}
