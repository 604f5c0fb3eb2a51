/*
 * Moves a UI bird up from its starting height to startPosY + amplitudeY and back down, in a loop,
 * and flips through sprites only on the way up. RunFrontY holds the direction and flips when the
 * bird comes within 0.5 units of either end. Rising speed grows with the distance still to go.
 */
using UnityEngine;
using UnityEngine.UI;

public class BirdJumpScript : MonoBehaviour {
    public float startPosY;
    public float amplitudeY;
    public bool RunFrontY;
    public Image gameBirdImage;
    public float speed = 50.0f;
    public Sprite[] birdSprites;
    private int spriteIndex;
    private int Counter;
    private float SpeedValue;

    // Use this for initialization
    void Start () {
      
        startPosY = transform.localPosition.y;
    
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (RunFrontY)
        {
            // SpeedValue is the step from the previous frame. Each qualifying frame adds 21, so
            // Counter passes 41 on the second one (21, then 42), and the frame changes every other
            // step. A step of exactly 0.5, or of 3 or more, adds nothing.
            if (SpeedValue > 0.5 && SpeedValue<3)
                Counter += 21;
            if (SpeedValue > 0 && SpeedValue < 0.5)
                Counter += 21;
            if (Counter > 41)
            {
                gameBirdImage.sprite = birdSprites[spriteIndex];
                Counter = 0;
                spriteIndex++;
                // Only indices 0 to 3 are used, so birdSprites needs four sprites.
                if (spriteIndex > 3)
                    spriteIndex = 0;
            }
        }
        /// Игра анимации вертикального перемещения
        if ((transform.localPosition.y < (startPosY + amplitudeY)) && RunFrontY)
        {    // Регулируем скорость перемещения
            float distY = (startPosY + amplitudeY) - transform.localPosition.y;
             // With speed 50, 10 units left and deltaTime 0.02, the step is 0.02 * 60 * 3 = 3.6.
             SpeedValue = Time.deltaTime * (speed+ distY) * 3;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + SpeedValue, transform.localPosition.z);
        }
        if ((transform.localPosition.y > startPosY) && !RunFrontY)
        {    // Регулируем скорость перемещения
            float distY = (startPosY) - transform.localPosition.y;
            // distY is negative above the start, so 20 units up with deltaTime 0.02 gives a step
            // of 3 - 1.2 = 1.8.
            SpeedValue = 3+ Time.deltaTime * distY * 3;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - SpeedValue, transform.localPosition.z);
        }
        // Регулируем область перемещения
        if (((transform.localPosition.y + 0.5) > (startPosY + amplitudeY)) && RunFrontY)
        {   // конец области перемещения
            RunFrontY = false;
        }

        // Регулируем область перемещения
        if (((transform.localPosition.y - 0.5) < (startPosY)) && !RunFrontY)
        {   // конец области перемещения
            RunFrontY = true;
            Counter = 0;
            // Because the bottom sets index 3, the first change on the way up shows sprite 3 again
            // before wrapping to 0.
            spriteIndex =3 ;
            gameBirdImage.sprite = birdSprites[spriteIndex];
        }

    }
}
