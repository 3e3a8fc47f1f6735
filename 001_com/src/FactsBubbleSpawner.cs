using System;
using com.eltetro;
using UnityEngine;

/// <summary>
/// Spawner with timing fields; each Update first reads the ShowFacts preference.
/// </summary>
public class FactsBubbleSpawner : MonoBehaviour
{
    private const float SpawnTime = 60f;
    private const float MaxSpawningHeight = 1400.0f;
    private const float BubbleZ = -810.0f;

    public GameObject FactsBubblePrefab;

    private float _nextBubble;
    private GameObject _lastBubble;

    public void Start()
    {
        _nextBubble = Time.realtimeSinceStartup + 30;
    }
    
    public void Update()
    {
        // Boolean.Parse throws if the ShowFacts key is missing or not "True" or "False".
        if (!Boolean.Parse(PlayerPrefs.GetString("ShowFacts")))
        {
            return;
        }
	}
}
