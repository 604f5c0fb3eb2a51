/*
 * Drives one language row in a localization list. It shows the download, delete and progress
 * controls for a LanguageCheckerState, and applies the language through I2 Localization. Each row
 * subscribes to the shared DownloadController events in Start and needs ClearButton to
 * unsubscribe. Those events reach every row, so a row stores its instance ID in
 * DownloadController._instance.InstanceID before it downloads or deletes. The finish and delete
 * handlers act only when that stored ID matches the row's own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextButton : MonoBehaviour
{

	public GUIManager manager;


	public string LanguageName;
	public string LanguageCode;

	/// <summary>
	/// This is the default before any check, and CheckButtonState draws it as the missing-language
	/// layout.
	/// </summary>
	public LanguageCheckerState LanguageState = LanguageCheckerState.LanguageMissedState;

	public string Id { get; set; }

	public string DownloadLink{ get; set; }

	public Button DownloadBtn;
	public Button DeleteBtn;

	public Text langText;
	public Image langImage;

	public Slider ProgressBar;

	public Sprite DeleteSprite;
	public Sprite ErrorSprite;
	public Sprite LoadSprite;
	public Sprite ReadySprite;

	void Start ()
	{
		// These subscriptions hold until ClearButton runs, and until then the shared controller
		// keeps calling this row's handlers.
		DownloadController._instance.loadingFinishedStateDelegate += LoadingFinishedStateDelegate;
		DownloadController._instance.downloadDelegate += DownloadDelegate;
		DownloadController._instance.deleteDelegate += DeleteDelegate;
	}

	public void ClearButton ()
	{
		DownloadController._instance.loadingFinishedStateDelegate -= LoadingFinishedStateDelegate;
		DownloadController._instance.downloadDelegate -= DownloadDelegate;
		DownloadController._instance.deleteDelegate -= DeleteDelegate;
	}


	void DeleteDelegate ()
	{
		// The delete event reaches every row, and only the row whose ID was stored before
		// DeleteLanguage resets itself.
		if (GetInstanceID () == DownloadController._instance.InstanceID) {
			LanguageState = LanguageCheckerState.LanguageMissedState;
			CheckButtonState ();
		}
	}

	public void CheckButtonState ()
	{
		// "ru" and "en" are always treated as complete and never deletable, whatever state was set
		// before. Until a language is saved, these rows save theirs.
		switch (Id) {
		case "ru":
			if (PlayerPrefs.GetString ("Language") == string.Empty)
				PlayerPrefs.SetString ("Language", "ru");
			LanguageState = LanguageCheckerState.LanguageCompleteState;
			break;
		case "en":
			if (PlayerPrefs.GetString ("Language") == string.Empty)
				PlayerPrefs.SetString ("Language", "en");
			LanguageState = LanguageCheckerState.LanguageCompleteState;
			break;
		default:
			break;
		}
			

		// A state outside these four leaves the controls as they were.
		switch (LanguageState) {
		case LanguageCheckerState.LanguageCompleteState:
			LanguageCompleteState ();
			break;
		case LanguageCheckerState.LanguageCompleteErrorState:
			LanguageCompleteErrorState ();
			break;
		case LanguageCheckerState.LanguageMissedState:
			LanguageMissedState ();
			break;
		case LanguageCheckerState.LanguageInstalledState:
			LanguageInstalledState ();
			break;
		default:
			break;
		}
	}

	void LanguageInstalledState ()
	{
		DownloadBtn.image.sprite = ReadySprite;
		DownloadBtn.gameObject.SetActive (true);
		// Disabling the Button component keeps the ready icon visible but unclickable.
		DownloadBtn.enabled = false;
		ProgressBar.gameObject.SetActive (false);
		// The built-in rows hide delete, and other rows show it but keep it disabled here.
		if (Id != "ru" && Id != "en") {
			DeleteBtn.gameObject.SetActive (true);
			DeleteBtn.image.sprite = DeleteSprite;
			DeleteBtn.enabled = false;
		} else {
			DeleteBtn.gameObject.SetActive (false);		
		}
	}

	void LanguageCompleteState ()
	{
		DownloadBtn.image.sprite = ReadySprite;
		DownloadBtn.gameObject.SetActive (true);
		DownloadBtn.enabled = false;
		ProgressBar.gameObject.SetActive (false);


		// Only in the complete state can a non-built-in language be deleted.
		if (Id != "ru" && Id != "en") {
			DeleteBtn.enabled = true;
			DeleteBtn.gameObject.SetActive (true);
			DeleteBtn.image.sprite = DeleteSprite;
		} else {
			DeleteBtn.gameObject.SetActive (false);			
		}

	}

	void LanguageCompleteErrorState ()
	{
		DownloadBtn.image.sprite = LoadSprite;
		DownloadBtn.gameObject.SetActive (true);
		DownloadBtn.enabled = true;
		ProgressBar.gameObject.SetActive (false);
		// An error puts the error icon on a disabled delete button and enables DownloadBtn again.
		DeleteBtn.gameObject.SetActive (true);
		DeleteBtn.enabled = false;
		DeleteBtn.image.sprite = ErrorSprite;
	}

	void LanguageMissedState ()
	{
		DownloadBtn.image.sprite = LoadSprite;
		DownloadBtn.gameObject.SetActive (true);
		DownloadBtn.enabled = true;
		ProgressBar.gameObject.SetActive (false);
		DeleteBtn.gameObject.SetActive (false);
		DeleteBtn.enabled = false;
		DeleteBtn.image.sprite = DeleteSprite;
	}

	void LoadingFinishedStateDelegate (DownloadState state, int instanceID)
	{
		// Only the row that started the download reloads its state from CheckLanguageForErrors,
		// and it reapplies the language if it is the current I2 language.
		if (instanceID == GetInstanceID ()) {
			LanguageState = DownloadController._instance.CheckLanguageForErrors (Id);
			CheckButtonState ();
			if (I2.Loc.LocalizationManager.CurrentLanguageCode == LanguageCode) {
				SetupLanguage ();
			}
		}
	}

	void DownloadDelegate (float num)
	{
		// Progress is not filtered by instance ID, so every subscribed row's slider takes the
		// value, though only a row with its bar shown displays it.
		ProgressBar.value = num;
	}

	public void SetupLanguage ()
	{
		print ("Setup Language = " + Id);

		Debug.Log ("LanguageName = " + LanguageName + " LanguageCode = " + LanguageCode);

		I2.Loc.LocalizationManager.SetLanguageAndCode (LanguageName, LanguageCode, true, true);

		manager.SetLangButton ();

		Debug.Log ("init lang state  = " + LanguageState);

		// In any state other than complete, LanguageManager falls back to "en", even though I2 was
		// set to this row's language.
		if (LanguageState == LanguageCheckerState.LanguageCompleteState) {
			LanguageManager._instance.SetActiveLanguage (Id);
		} else
			LanguageManager._instance.SetActiveLanguage ("en");

		Debug.Log ("init lang state  = " + LanguageState);
	}

	public void UpdateButtons ()
	{
		// Renames the GameObject after Id, e.g. "LocalisationItem_de".
		name = "LocalisationItem_" + Id;
		ProgressBar.gameObject.SetActive (false);

		CheckButtonState ();
	}

	public void DownloadButtonClick ()
	{
		// Storing the ID lets the finish and delete handlers pick out this row.
		DownloadController._instance.InstanceID = GetInstanceID ();
		ProgressBar.gameObject.SetActive (true);
		print (DownloadLink);
		// The bar replaces DownloadBtn until the finish event redraws the row.
		DownloadBtn.gameObject.SetActive (false);
		DeleteBtn.image.sprite = DeleteSprite;
		DownloadController._instance.InstanceID = GetInstanceID ();
		DownloadController._instance.StartLoadingWithAdress (DownloadLink, Id);
	}

	public void DeleteButtonClick ()
	{
		print ("Delete button Clicked");
		// The action depends on the sprite asset's name, so renaming those assets changes what the
		// click does, and an unmatched name does nothing.
		switch (DeleteBtn.image.sprite.name) {
		case "DownloadSprite":	
			DownloadButtonClick ();
			CheckButtonState ();
			break;
		case "ErrorSprite":
			DownloadController._instance.InstanceID = GetInstanceID ();
			DownloadController._instance.DeleteLanguage (Id);
			// The empty layout is drawn at once, then CheckButtonState redraws from whatever
			// LanguageState holds by then.
			LanguageMissedState ();
			CheckButtonState ();
			break;
		case "DeleteSprite":
			DownloadController._instance.InstanceID = GetInstanceID ();
			DownloadController._instance.DeleteLanguage (Id);
			LanguageMissedState ();
			CheckButtonState ();
			break;
		default:
			break;
		}
	}
}
