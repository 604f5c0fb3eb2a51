/*
 * Fills the language list. Its Start subscribes LoadingLanguagesFinished to DownloadController's
 * delegate, sets flagDefaultLoading and calls DefaultLanqugesLoading and
 * getButtonsArrayForAppWithId(4). Each delivered entry becomes an activated copy of buttonPrefab
 * under listContent, and its id is recorded in ButtonsListIds; SetActiveLanguage stores an id in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager _instance = null;

    public bool flagDefaultLoading;
    public List<string> ButtonsListIds = new List<string>();

    public GUIManager guiManager;
    public TextButton buttonPrefab;
    public Transform listContent;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        DownloadController._instance.loadingLanguagesFinishedDelegate += LoadingLanguagesFinished;
        flagDefaultLoading = true;
        DownloadController._instance.DefaultLanqugesLoading();
        DownloadController._instance.getButtonsArrayForAppWithId(4);
    }

    void LoadingLanguagesFinished(ArrayList infoArray)
    {
        foreach (IDictionary langInfo in infoArray)
        {
            // Instantiate copies the template's hierarchy along with its inactive state, so each
            // copy is switched on before it is filled in.
            TextButton button = Instantiate(buttonPrefab, listContent);
            button.gameObject.SetActive(true);
            button.manager = guiManager;
            button.Id = (string)langInfo["id"];
            button.LanguageName = (string)langInfo["name"];
            button.LanguageCode = (string)langInfo["id"];
            button.DownloadLink = (string)langInfo["link"];
            button.LanguageState = (LanguageCheckerState)langInfo["check"];
            button.langText.text = button.LanguageName;
            button.UpdateButtons();
            ButtonsListIds.Add(button.Id);
        }
    }

    public void SetActiveLanguage(string id)
    {
        PlayerPrefs.SetString("Language", id);
    }
}
