using UnityEngine;

public class RainFall : MonoBehaviour {
    private float startPos;
    public float fallSpeed = 20f;

    // Use this for initialization
    void Start () {
        startPos = transform.position.x;
    }

    // Update is called once per frame
    void FixedUpdate () {
        // The step is not scaled by deltaTime, so the speed follows the physics rate.
        transform.Translate(Vector3.left * fallSpeed, Space.World);
    }
}
