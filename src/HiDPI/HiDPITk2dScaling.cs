/*
 * Serializable pair of a tk2d platform name and its scaling factor.
 */
using Prime31;
using UnityEngine;
using System;


namespace HiDPI
{
[Serializable]
public class HiDPITk2dScaling
{
	public string tk2dPlatform;
	public float scalingFactor;
}
}
