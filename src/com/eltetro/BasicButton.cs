/*
 * Stores bounce timing, growth and starting-size values for a button, but markInitSize, OnEnable
 * and Update have empty bodies.
 */
using UnityEngine;

namespace com.eltetro
{
public class BasicButton : MonoBehaviour {

    float startBounce;
    float bounceDuration = 0.5f;
    float grow = 0.5f;
    Vector3 initSize;
    
    public void markInitSize()
    {
    }
	
    void OnEnable()
    {
    }
    
	void Update () {
	}
}
}
