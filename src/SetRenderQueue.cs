using UnityEngine;

/// <summary>
/// Set the renderer queue as needed on this object.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour 
{
	#region Inspector

	[SerializeField]
    protected int[] m_queues = new int[]{3020};
    #endregion

    protected void Awake()
	{
		// Renderer.materials gives per-renderer copies, so only this object's queues change.
		Material[] materials = GetComponent<Renderer>().materials;
        // Materials or queues beyond the shorter array are left untouched.
        for (int i = 0; i < materials.Length && i < m_queues.Length; i++)
		{
            materials[i].renderQueue = m_queues[i];
		}
	}
}
