/*
 * Pulses the object's scale. It grows by 0.005 per axis each physics step for 0.75 seconds, then
 * shrinks for the next 0.75 seconds.
 */
using UnityEngine;

public class SunScaleImage : MonoBehaviour {
    private float time;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
     
            time += Time.deltaTime;
            if (time < 0.75f)
            {
            transform.localScale += new Vector3(0.005f, 0.005f, 0.005f);
            }
            if (time > 0.75f && time < 1.5f)
            {
            transform.localScale -= new Vector3(0.005f, 0.005f, 0.005f);
            }
            if (time > 1.5f)
            {
            time = 0;
            // Each cycle restarts at 1.05, not 1, which also clears any drift from unequal step
            // counts.
            transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }
    
    }
}
