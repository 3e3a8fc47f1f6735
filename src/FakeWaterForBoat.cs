/*
 * Spawns a wave effect 100 units below and 50 units behind this object. Each frame the wave's
 * _TintColor alpha rises while this object is within 300 above or 400 below the wave, and falls
 * otherwise, always clamped to 0–0.3. The wave's scale pulses, and the wave recentres under this
 * object horizontally only while fully transparent.
 */
using UnityEngine;

public class FakeWaterForBoat : MonoBehaviour 
{
	private Vector3 oldLocalScale;
	public GameObject wavePrefab;
	private Transform wave;

	public Transform ship;

	private float time = 0f;
	private float maxTime = 0.2f;

	void Start () 
	{
		wave = (Instantiate (wavePrefab) as GameObject).transform;
		wave.position = transform.position + Vector3.back * 50f + Vector3.down * 100; 
		// Base scale of the pulse below; the prefab's own scale is overwritten.
		oldLocalScale = new Vector3(200f, 50f, 100 );
	}

	void Update ()
	{
		if(transform.position.y > wave.position.y + 300 || transform.position.y < wave.position.y - 400 )
		{
			Color col = wave.GetComponent<Renderer>().material.GetColor("_TintColor");
			// Alpha changes by 1 per second, so going from 0.3 to 0 takes about 0.3 s.
			col.a = Mathf.Clamp (col.a - Time.deltaTime, 0, 0.3f );
			wave.GetComponent<Renderer>().material.SetColor ("_TintColor",  col );
		}
		else
		{
			Color col = wave.GetComponent<Renderer>().material.GetColor("_TintColor");
			col.a = Mathf.Clamp (col.a + Time.deltaTime, 0, 0.3f );
			wave.GetComponent<Renderer>().material.SetColor ("_TintColor",  col );
		}

		// Scale swings ±25% with a period of π seconds; at the peak it is 250 × 62.5 × 125.
		wave.transform.localScale = oldLocalScale * (1 + 0.25f * Mathf.Sin (Time.time*2f));

		// Moving the wave only while its alpha is exactly 0 keeps the jump from being visible.
		if(wave.GetComponent<Renderer>().material.GetColor("_TintColor").a == 0 )
		{
			wave.position =  new Vector3( transform.position.x, wave.position.y, wave.position.z ); 
		}

		time += Time.deltaTime;
		if(time > maxTime)
		{
			time = 0;
		}
	}
}
