using UnityEngine;

public class CloseHelpButtonAction : MonoBehaviour {
    public GameObject HelpPanel;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
        }

    /// <summary>
    /// HelpPanel must be assigned in the Inspector.
    /// </summary>
    public void CloseHelpPanelAction()
    {
        Debug.Log("Close Panel");
        HelpPanel.SetActive(false);
    }
}
