/*
 * Shows the active I2 localization language as padded label text and, where a matching flag
 * texture exists under Resources, as the image sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;


public class CurrentLanguageText : MonoBehaviour
{
        public UnityEngine.UI.Text LangLabel;
        public UnityEngine.UI.Image LangImage;

        private void Start()
        {
                List<string> AllLanguages = LocalizationManager.GetAllLanguages ();
                for (int i=0,imax=AllLanguages.Count; i<imax; ++i) {
                }
        }

        private void FixedUpdate()
        {
                LangLabel.text = " " + LocalizationManager.CurrentLanguage + " ";

                // The path is the language name plus a trailing 1: English loads flag/English1. A
                // missing texture returns null, so the previous sprite stays.
                Texture2D myTexture = Resources.Load<Texture2D> ("flag/" + LocalizationManager.CurrentLanguage + "1");
                if (myTexture) {
                        LangImage.sprite = Sprite.Create (myTexture, new Rect (0, 0, myTexture.width, myTexture.height), new Vector2 (0.5f, 0.5f));
                }

        }
    
}
