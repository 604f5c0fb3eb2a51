/*
 * Pulses the object's scale. It grows by 0.002 per axis each physics step for 0.75 seconds,
 * shrinks for the next 0.75, then resets to 1 and starts over.
 */
using UnityEngine;

public class ScanScaleImage : MonoBehaviour {
    private float time;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
     
            time += Time.deltaTime;
            if (time < 0.75f)
            {
            transform.localScale += new Vector3(0.002f, 0.002f, 0.002f);
            }
            if (time > 0.75f && time < 1.5f)
            {
            transform.localScale -= new Vector3(0.002f, 0.002f, 0.002f);
            }
            if (time > 1.5f)
            {
            time = 0;
            // Resetting clears any drift left when the grow and shrink step counts differ.
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    
    }
}
