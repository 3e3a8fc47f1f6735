using System;
using Assets.scripts.core.utils;
using Assets.scripts.game.service;
using com.eltetro;
using UnityEngine;

/// <summary>
/// Lets a facts bubble rise now and then while the ShowFacts preference is on: the first after 30
/// seconds, each next one once the previous bubble is gone and SpawnTime has passed. A bubble
/// carries an unused fact of the zone the ocean camera is in, placed at the fact's position kept
/// within that zone and below MaxSpawningHeight.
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

        if (_lastBubble != null || Time.realtimeSinceStartup < _nextBubble)
        {
            return;
        }

        FingerCam fingerCam = FindObjectOfType(typeof(FingerCam)) as FingerCam;
        if (fingerCam == null || FactsZones.Instance == null || fingerCam.CurrentZone == FactsZone.None)
        {
            return;
        }

        FactsZone zone = fingerCam.CurrentZone;
        Fact fact = XMLFactsService.Instance.GetUnusedFact(zone);
        if (fact == null)
        {
            return;
        }

        BoundRectangle bounds = FactsZones.Instance.ZoneToBounds[zone];
        Vector3 position = new Vector3(
            Mathf.Clamp(fact.XPos, bounds.MinX, bounds.MaxX),
            Mathf.Min(Mathf.Clamp(fact.YPos, bounds.MinY, bounds.MaxY), MaxSpawningHeight),
            BubbleZ);
        _lastBubble = Instantiate(FactsBubblePrefab, position, Quaternion.identity) as GameObject;
        _lastBubble.GetComponent<FactsBubble>().Fact = fact;
        _nextBubble = Time.realtimeSinceStartup + SpawnTime;
	}
}
