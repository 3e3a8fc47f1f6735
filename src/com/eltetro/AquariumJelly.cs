/*
 * Drives a jellyfish that swims like the base Fish but pulses: it contracts, shoots upward, then
 * wanders back to normal size, while a per-vertex wave bends its mesh every frame. Update first
 * handles dragging and velocity-limited steering toward TarX/TarY. It then steps the scale through
 * the Contract → Expand → Wandering modes and rewrites the mesh vertices from InitVertices.
 * Release and Clicked wrap the base handlers. After a release, the SlowDown coroutine walks MaxV
 * back down in steps. Every other call that sets velocity stops that coroutine first, so the two
 * do not fight over MaxV.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
public class AquariumJelly : Fish
{
	/// <summary>
	/// Treated as the mesh grid: VertHor+1 vertices per row and VertVert rows.
	/// </summary>
	public float VertHor;

	public float VertVert;

	public int HeadPos;

	private float _yTarget;

	private const float Ramp = 1f;
	private const float Freq = 0.6f;

	private const float Speed = 3;

	private const float Maxv = 0.06f;

	private float _maxVPulse;
	
	private Vector2 _selfSize;

	private float _headEnd;

	private float _radPosZ;

	private float _curvature = 100f;

	private bool _shouldMove = true;

	public override void Start()
	{
		base.Start();

		_maxVPulse = 0f;
		_selfSize = GetComponent<Renderer>().bounds.size;
		_curvature = _selfSize.x / 5;
		// Row HeadPos starts at vertex HeadPos·(VertHor+1), so _headEnd is the y of that row's
		// first vertex. The head rows are stretched relative to it.
		_headEnd = InitVertices[(int)(HeadPos * (VertHor + 1))].y;

		VMult = 100;
		ResetVelocityAndEase();
		ChoiceBase *= 10;
		ResetChoice();

		_shouldMove = true;
	}

	public override void Update()
	{
		Debug.DrawLine(transform.position, new Vector3(TarX, TarY));
		MaxV = OldMaxV;
		
		if (DragMode)
		{
			// While dragging, the velocity is the whole gap to the target, with no MaxV limit and
			// no avoidance, and the mode logic and mesh wave are skipped.
			IdealVx = TarX - transform.position.x;
			IdealVy = TarY - transform.position.y;
			
			Vx = IdealVx;
			Vy = IdealVy;
			transform.position = new Vector3(transform.position.x + Vx * Ease * Time.smoothDeltaTime * 50,
			                                 transform.position.y + Vy * Ease * Time.smoothDeltaTime * 50,
			                                 InitWorld.z);
			return;
		}
		
		if (Mode != ModeContract && Mode != ModeContractNoTarget)
		{
			IdealVx = TarX - transform.position.x;
			IdealVy = TarY - transform.position.y;
			
			Vx = IdealVx;
			Vy = IdealVy;
			
			// Each axis is limited separately to ±MaxV. A diagonal move can therefore be up to
			// √2·MaxV fast.
			if (Mathf.Abs(IdealVx) > MaxV)
			{
				if (IdealVx < 0)
					Vx = -MaxV;
				else
					Vx = MaxV;
			}
			if (Mathf.Abs(IdealVy) > MaxV)
			{
				if (IdealVy < 0)
					Vy = -MaxV;
				else
					Vy = MaxV;
			}
			
			Vx += AvoidVector.x;
			Vy += AvoidVector.y;
			
			transform.position = new Vector3(transform.position.x + Vx * Ease * Time.smoothDeltaTime * 50,
			                                 transform.position.y + Vy * Ease * Time.smoothDeltaTime * 50,
			                                 InitWorld.z);
		}
		
		if (Mode == ModeContract)
		{
			Vector3 tar = new Vector3(0.7f, 1.05f, 1);
			Vector3 diff = tar - transform.localScale;

			// The scale closes 40% of the gap each frame. Once x is within 0.05 of 0.7, the jelly
			// shoots: MaxV becomes 3000 and the target is placed 250–500 units straight up.
			if (Mathf.Abs(diff.x) < 0.05f)
			{
				ShootStart = Time.realtimeSinceStartup;
				Mode = ModeExpand;
				ResetChoice();
                SetMaxV(3000);
				SetTargetForExpand();
				
			}
			transform.localScale += diff * 0.4f;
		}
		
		if (Mode == ModeExpand)
		{
			float ratio = (Time.realtimeSinceStartup - ShootStart) / 1f;
			// Over one second, the target scale moves from (1.5, 0.5) to (1, 1). At ratio 0.5 it
			// is (1.25, 0.75). After a second, normal wandering resumes.
			Vector3 tar = new Vector3(1f + (1f - ratio) * 0.5f, 0.5f + 0.5f * ratio, 1);
			Vector3 diff = tar - transform.localScale;
			transform.localScale += diff * 0.8f;
			if (Time.realtimeSinceStartup - ShootStart > 1f)
			{
				GetRandomPos();
				ResetVelocityAndEase();
                Mode = ModeWandering;
			}
		}
		
		if (Mode == ModeWandering)
		{
			Vector3 tar = new Vector3(1f, 1f, 1f);
			Vector3 diff = tar - transform.localScale;
			// Eases back to unit scale by the fraction TapTimeout each frame.
			transform.localScale += diff * TapTimeout;
		}
		
		
		if (_shouldMove == true)
		{
			Mesh mesh = GetComponent<MeshFilter>().mesh;
			
			const float UpperMax = Maxv;
			float a = 0.0100f;
			a = 0.0001f + Mathf.Clamp(a, -_maxVPulse, _maxVPulse);
			
			int index;
			
			Vector3[] verticesInit = mesh.vertices;
			Vector3[] vertices = verticesInit;
			int length = vertices.Length;
			
			
			for (int i = 0; i < length; i++)
			{
				// Vertex i lies in column index = i mod (VertHor+1) and row vertHorOffset =
				// floor(i/(VertHor+1)).
				index = (int)(Mathf.Min(i % (VertHor + 1), VertHor));
				
				int vertHorOffset = Mathf.FloorToInt(i / (VertHor + 1));
				
				// The phase advances around a full circle over the rows, so the wave travels down
				// the body as time increases.
				_radPosZ = 2 * (vertHorOffset / VertVert) * Mathf.PI;
				
				// Maps columns from -1 to 1. With VertHor 4, column 0 gives -1, column 2 gives 0
				// and column 4 gives 1, so the two sides bend in opposite directions.
				float _radPosX = 2 * (index / VertHor - 1f / 2);
				
				float sinus = TrigLookup.Sin(Freq * (_radPosZ + 3 * Time.realtimeSinceStartup));
				
				if (vertHorOffset == 0)
				{
					// The first row's wave value sets _maxVPulse for the next frame.
					_maxVPulse = UpperMax * (1 - (sinus + 1) / 2);
				}
				
				// The sideways bend grows with _curvature (a fifth of the width) and with the
				// distance from the centre column. It fades with (1 - row/VertVert)^Ramp, so later
				// rows move less.
				float destPos2 =
					TrigLookup.Sin(sinus)
						* _curvature * _radPosX * Mathf.Pow(1 - vertHorOffset / VertVert, Ramp);
				
				float yOrig = YTweak;
				// Only the last HeadPos rows squash vertically toward _headEnd, by an amount
				// weighted by YTweak.
				if ((vertHorOffset > VertVert - HeadPos))
				{
					vertices[i].y = _headEnd
						+ (InitVertices[i].y - _headEnd)
						* (1 - yOrig +
							yOrig * (0.5f + 0.5f * (1 - TrigLookup.Sin(sinus))));
				}
				
				vertices[i].x = InitVertices[i].x + destPos2;
			}
			
			mesh.vertices = vertices;
			
			// After ChoiceInterval frames a new random position is chosen and the counter
			// restarts.
			if (ChoiceCount == ChoiceInterval)
			{
				ResetChoice();
				GetRandomPos();
			}
			else
			{
				ChoiceCount++;
			}
		}
		
	}
	
	/// <summary>
	/// Lowers MaxV from the pre-release value by 2 per frame until it reaches the value the base
	/// release set.
	/// </summary>
	private IEnumerator SlowDown(float[] arguments)
	{
		float maxV = arguments[0];
		while (maxV > arguments[1])
		{
			maxV -= 1;
			maxV -= 1;
			base.SetMaxV(maxV);
			yield return new WaitForEndOfFrame();
		}
	}

	public override void Release(IEvent evt)
	{
		if(Mode == ModeKillingMyself)
			return;
		
		// The speed from before the release is kept because base.Release lowers MaxV. SlowDown
		// then eases from the old value to the new one.
		float oldMaxV = MaxV;
		base.Release (evt);
		
		float newMaxV = MaxV;
		
		StartCoroutine("SlowDown", new float[]{oldMaxV, newMaxV});
	}

	
	public override void Clicked(IEvent evt)
	{
		if(Mode == ModeKillingMyself)
			return;
		
		// A new grab cancels any slowdown still running.
		StopCoroutine("SlowDown");
		Mode = ModeWandering;
		base.Clicked (evt);
	}
	
	/// <summary>
	/// Stopped here so that a running slowdown does not overwrite the freshly reset velocity.
	/// </summary>
	public override void ResetVelocityAndEase()
	{
		StopCoroutine("SlowDown");
		base.ResetVelocityAndEase();
	}
	public override void SetMaxV(float maxV)
	{
		StopCoroutine("SlowDown");
		base.SetMaxV(maxV);
	}
	
	private void SetTargetForExpand()
	{
		TarX = transform.position.x;
		TarY = transform.position.y + Random.Range(250, 500);
		
	}
}
}
