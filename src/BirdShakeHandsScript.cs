/*
 * Moves a UI bird left and right between startPosX - amplitudeX and startPosX + amplitudeX at a
 * fixed speed, and turns it 180 degrees about Y at each end. Every eighth physics step it shows
 * the next sprite in birdSprites, wrapping to the first. RunFront holds the direction and flips
 * within 0.5 units of the limit ahead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BirdShakeHandsScript : MonoBehaviour {
   public float startPosX;
    public float amplitudeX; 
    public bool RunFront;
     public Image gameBirdImage;
      public float speed = 50.0f;
    public Sprite[] birdSprites;
    private int spriteIndex;
    public  int Counter;
    public float SpeedValue;

    // Use this for initialization
    void Start () {
        Debug.Log("Start");
        startPosX = transform.localPosition.x;
      
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Counter++;
        if (Counter > 7)
        {
            gameBirdImage.sprite = birdSprites[spriteIndex];
            Counter = 0;
            spriteIndex++;
            // The wrap covers the whole array, so it works with any number of sprites from one up.
            if (spriteIndex > (birdSprites.Length-1))
                spriteIndex = 0;
        }
        // Регулируем скорость перемещения
        float  distX = Time.deltaTime * speed ;
        if ((transform.localPosition.x < (startPosX + amplitudeX)) && RunFront)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x + distX, transform.localPosition.y, transform.localPosition.z);
        }
        if ((transform.localPosition.x > (startPosX - amplitudeX)) && !RunFront)
        {    // Регулируем скорость перемещения
            transform.localPosition = new Vector3(transform.localPosition.x - distX, transform.localPosition.y, transform.localPosition.z);
        }
        // Регулируем область перемещения
        if (((transform.localPosition.x + 0.5) > (startPosX + amplitudeX)) && RunFront)
        {   // конец области перемещения
            RunFront = false;
            // Turning about Y mirrors the image for the way back.
            transform.Rotate(0, 180, 0);       // Разворот объекта
        }

        // Регулируем область перемещения
        if (((transform.localPosition.x - 0.5) < (startPosX - amplitudeX)) && !RunFront)
        {   // конец области перемещения
            RunFront = true;
            transform.Rotate(0, -180, 0);      // Разворот объекта
        }

    }
   
  
}
