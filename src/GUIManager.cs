/*
 * Hides the menu's panels and loads the AR scene: SetLangButton hides LanguagesPanel,
 * backScannerButtonClicked hides ScannerPanel, and LoadGameArScene or the LoadArScene coroutine
 * loads arSceneName, ArScene unless changed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIManager : MonoBehaviour
{
    public GameObject LanguagesPanel;
    public GameObject ScannerPanel;
    public string arSceneName = "ArScene";

    public void SetLangButton()
    {
        LanguagesPanel.SetActive(false);
    }

    public void backScannerButtonClicked()
    {
        ScannerPanel.SetActive(false);
    }

    public void LoadGameArScene()
    {
        SceneManager.LoadScene(arSceneName);
    }

    public IEnumerator LoadArScene()
    {
        SceneManager.LoadScene(arSceneName);
        yield break;
    }
}
