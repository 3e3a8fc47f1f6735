/*
 * During Awake, finds each listed object by name with GameObject.Find and disables its Renderer.
 * Only active objects are found, and a name with no match leaves a null reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableRenderer : MonoBehaviour
{
    public List<string> GameObjectToDisable;

    // Use this for initialization
    public void Awake()
    {
        foreach (string objectName in GameObjectToDisable)
        {
            GameObject objectToDisable = GameObject.Find(objectName);

            objectToDisable.GetComponent<Renderer>().enabled = false;
        }
    }
}
