/*
 * Spins the object each physics step by speedX, speedY and speedZ degrees about its axes. Start
 * picks speedZ at random between 1 and 2.
 */
using UnityEngine;

public class RotateSunY : MonoBehaviour {
    public float speedX;
    public float speedY;
    public float speed = 0.5f;
    public float speedZ = 1f;
    

    // Use this for initialization
    void Start () {
        speedZ = Random.Range(1f, 2f);
    }
	
	// Update is called once per frame
	void FixedUpdate () {
     

        // If all three speeds are zero, the object spins 1 degree per step about Z instead.
        if (speedX==0 && speedY == 0 && speedZ==0)
        {
            speedX = 0;
            speedY = 0;
            speedZ = 1;
           
        }
        transform.Rotate(speedX, speedY, speedZ);
      
      
    }
}
