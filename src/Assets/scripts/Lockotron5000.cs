/*
 * Defers an action through a coroutine: WaitForRelease checks the static _wait flag every half
 * second and runs the callback once the flag is false.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.scripts
{
	public static class Lockotron5000
	{
		static bool _wait = false;
		static int _lockCount = 0;
		
		static readonly object _lockObject = new object();

		public static void Release()
		{
		}

		public static void Lock()
		{
		}

		public static IEnumerator WaitForRelease(Action callback)
		{
			while (_wait) { yield return new WaitForSeconds(.5f); }

			callback();
		}
	}
}
