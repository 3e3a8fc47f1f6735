/*
 * Shows a swipe-up indicator that follows this object. Awake creates a named container and parents
 * a Resources-loaded indicator prefab under it. Update keeps the container one unit nearer in z
 * than the target, plus Offset. Disable removes both.
 */
using UnityEngine;

public class DolphinInteractionHint : MonoBehaviour
{
	private const string IndicatorPrefab = "aquarium/SwipeUpIndicator";

	private GameObject _indicator;
	private Transform _targetTransform;
	private Transform _containerTransform;
	private GameObject _container;
	
	public Vector3 Offset = Vector3.zero;

	public void Awake()
	{
		_targetTransform = transform;
		_container = (GameObject) Instantiate(
			new GameObject(), 
			new Vector3(0f, 0f, -1f) + Offset, 
			Quaternion.identity) as GameObject;
		_container.name = "SwipeUpIndicator[" + gameObject.name + "]";
		_containerTransform = _container.transform;
		
		Object prefab = Resources.Load(IndicatorPrefab);
	    _indicator = (GameObject) Instantiate(
								prefab, 
								new Vector3(0f, 0f, -1f) + Offset, 
								Quaternion.identity) as GameObject;
		_indicator.name = "SwipeUpIndicator";
		
		_indicator.transform.parent = _container.transform;
	}

	public void Update()
	{
		// Only the container moves and the indicator follows as its child; a target at (2,3,0)
		// with zero Offset puts the container at (2,3,-1).
		_containerTransform.position = new Vector3(
										_targetTransform.position.x,
										_targetTransform.position.y,
										_targetTransform.position.z - 1f) + Offset;

	}

	public void Disable()
	{
		// The enabled check makes repeat calls return early, so the objects are destroyed only
		// once.
		if (!this.enabled) return;
		this.enabled = false;
		Destroy(_container);
		Destroy(_indicator);
	}

	private void OnDestroy()
	{
		Destroy(_container);
	}
}
