using UnityEngine;

/// <summary>
/// Moves on X and Y independently, each axis bouncing between start minus and start plus its
/// amplitude.
/// </summary>
public class SunMovementUIScript : MonoBehaviour {
    public float startPosX;
    public float amplitudeX;
    public bool RunFront;
    public float startPosY;
    public float amplitudeY;
    public bool RunFrontY;
    public float speed = 50.0f;

    // Use this for initialization
    void Start () {
        startPosX = transform.localPosition.x;
        startPosY = transform.localPosition.y;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Регулируем скорость перемещения
        float distX = Time.deltaTime * speed;
        if ((transform.localPosition.x < (startPosX + amplitudeX)) && RunFront)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x + distX, transform.localPosition.y, transform.localPosition.z);
        }
        if ((transform.localPosition.x > (startPosX - amplitudeX)) && !RunFront)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x - distX, transform.localPosition.y, transform.localPosition.z);
        }
        // The Y motion has its own direction flag, so the path is a diagonal zigzag, not a
        // straight line.
        if ((transform.localPosition.y < (startPosY + amplitudeY)) && RunFrontY)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + distX, transform.localPosition.z);
        }
        if ((transform.localPosition.y > (startPosY - amplitudeY)) && !RunFrontY)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - distX, transform.localPosition.z);
        }
        // Регулируем область перемещения
        if (((transform.localPosition.x + 0.5) > (startPosX + amplitudeX)) && RunFront)
        {   // конец области перемещения
            RunFront = false;
            // Only X reversals turn the object. The paired +180 and -180 return it to its start
            // rotation.
            transform.Rotate(0, 180, 0);       // Разворот объекта
           
        }

        // Регулируем область перемещения
        if (((transform.localPosition.x - 0.5) < (startPosX - amplitudeX)) && !RunFront)
        {   // конец области перемещения
            RunFront = true;
            transform.Rotate(0, -180, 0);      // Разворот объекта
           
        }

        // Y reversals flip direction only, with no rotation.
        if (((transform.localPosition.y + 0.5) > (startPosY + amplitudeY)) && RunFrontY)
        {   // конец области перемещения
            RunFrontY = false;
        }

        // Регулируем область перемещения
        if (((transform.localPosition.y - 0.5) < (startPosY - amplitudeY)) && !RunFrontY)
        {   // конец области перемещения
            RunFrontY = true;
            
        }

    }
}
