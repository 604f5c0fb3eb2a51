/*
 * Keeps six page-indicator dots in step with an NGUI centering scroller. Start finds the object
 * named UIGrid and registers knowWhatIsCenetered as its onCenter callback. Each time a child is
 * centered, the callback matches it against items and lights the dot at the same index. It sets
 * the other five dots to the inactive sprite. items and dots are paired by index and must each
 * hold at least six entries.
 */
using UnityEngine;
using System.Collections;

public class DotsHandler : MonoBehaviour {

	private UICenterOnChild myGrid;
	/// <summary>
	/// items[i] is the page whose centering lights dots[i].
	/// </summary>
	public GameObject[] items;
	public GameObject[] dots;

	System.Collections.Hashtable MyHash;


	// Use this for initialization
	void Start ()
	{
		// Find returns null when no active object is named UIGrid, and the GetComponent call then
		// throws. The scene must contain that object with a UICenterOnChild.
		myGrid = GameObject.Find ("UIGrid").GetComponent<UICenterOnChild> ();

		// Assigning replaces any delegate already set on onCenter.
		myGrid.onCenter = new UICenterOnChild.OnCenterCallback (knowWhatIsCenetered);
	}


	/// <summary>
	/// All six checks run without stopping at a match. An object not in items changes no dot, so
	/// the old highlight remains. Centering items[2] makes dots[2] page_control_active and dots 0,
	/// 1, 3, 4 and 5 page_control.
	/// </summary>
	public void knowWhatIsCenetered (GameObject _centerItem)
	{
		if (items [0] == _centerItem) {
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [1].GetComponent<UISprite>().spriteName = "page_control";
			dots [2].GetComponent<UISprite>().spriteName = "page_control";
			dots [3].GetComponent<UISprite>().spriteName = "page_control";
			dots [4].GetComponent<UISprite>().spriteName = "page_control";
			dots [5].GetComponent<UISprite>().spriteName = "page_control";
			
			
		}
		if (items [1] == _centerItem) {
			
			dots [1].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control";
			dots [2].GetComponent<UISprite>().spriteName = "page_control";
			dots [3].GetComponent<UISprite>().spriteName = "page_control";
			dots [4].GetComponent<UISprite>().spriteName = "page_control";
			dots [5].GetComponent<UISprite>().spriteName = "page_control";
			
		}
		if (items [2] == _centerItem) {
			
			dots [2].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control";
			
			dots [1].GetComponent<UISprite>().spriteName = "page_control";
			dots [3].GetComponent<UISprite>().spriteName = "page_control";
			dots [4].GetComponent<UISprite>().spriteName = "page_control";
			dots [5].GetComponent<UISprite>().spriteName = "page_control";
			
			
		}
		if (items [3] == _centerItem) {
			
			dots [3].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control";
			dots [1].GetComponent<UISprite>().spriteName = "page_control";
			dots [2].GetComponent<UISprite>().spriteName = "page_control";
			
			dots [4].GetComponent<UISprite>().spriteName = "page_control";
			dots [5].GetComponent<UISprite>().spriteName = "page_control";
			
			
		}
		if (items [4] == _centerItem) {
			
			dots [4].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control";
			dots [1].GetComponent<UISprite>().spriteName = "page_control";
			dots [2].GetComponent<UISprite>().spriteName = "page_control";
			dots [3].GetComponent<UISprite>().spriteName = "page_control";
			
			dots [5].GetComponent<UISprite>().spriteName = "page_control";
			
			
		}
		
		if (items [5] == _centerItem) {
			
			dots [5].GetComponent<UISprite>().spriteName = "page_control_active";
			
			dots [0].GetComponent<UISprite>().spriteName = "page_control";
			dots [1].GetComponent<UISprite>().spriteName = "page_control";
			dots [2].GetComponent<UISprite>().spriteName = "page_control";
			dots [3].GetComponent<UISprite>().spriteName = "page_control";
			dots [4].GetComponent<UISprite>().spriteName = "page_control";
			
		}
	}
}
