/*
 * Drives two particle effects on a submarine. One is a trail whose emission follows how far the
 * object moved since the previous UpdateMe; the other is a splash that EnterWater and
 * FinishEnterWater switch on and off. Start loads both systems from Resources and parents them
 * here, so every other method needs Start to have run first.
 */
using UnityEngine;

namespace com.eltetro
{
	public class BubblesSubMotor : MonoBehaviour
{
    public ParticleSystem bubbles = null;
    public ParticleSystem bubblesEnterWater = null;
    private Vector3 oldPos;

    public void EnterWater()
    {
        this.bubblesEnterWater.emissionRate = 100;
    }

    public void FinishEnterWater()
    {
        this.bubblesEnterWater.emissionRate = 0;
    }

    void Start()
    {
        GameObject go = Resources.Load("aquarium/submarine/subtrail", typeof(GameObject)) as GameObject;
        this.bubbles = (Instantiate(go) as GameObject).GetComponent<ParticleSystem>();
        // Places the trail behind and below the body: 35% of the renderer width to the left, 20%
        // of its height down, and z raised by 50 (subtracting -50).
        this.bubbles.transform.position = this.transform.position - new Vector3(this.GetComponent<Renderer>().bounds.size.x * 0.35f, this.GetComponent<Renderer>().bounds.size.y * 0.2f, -50.0f);
        this.bubbles.transform.parent = transform;
        oldPos = transform.position;

        go = Resources.Load("aquarium/submarine/StartSplash", typeof(GameObject)) as GameObject;
        this.bubblesEnterWater = (Instantiate(go) as GameObject).GetComponent<ParticleSystem>();
        this.bubblesEnterWater.transform.position = this.transform.position;
        this.bubblesEnterWater.transform.parent = transform;
    }

    public void UpdateMe(bool dontbubble)
    {
        if (dontbubble)
        {
            this.bubbles.emissionRate = 0;
        }
        else
        {
            // Emission scales with the displacement per call, so moving 3 units since the last
            // call gives a rate of 30.
            this.bubbles.emissionRate = (transform.position - oldPos).magnitude * 10.0f;
        }
        // Updated in both branches so that turning bubbles back on after a pause doesn't produce
        // one large burst from the accumulated distance.
        oldPos = transform.position;
    }

}

}
