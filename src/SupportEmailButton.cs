/*
 * Opens the mail client with a prefilled support message by building a mailto URL whose subject
 * and body are percent-escaped.
 */
using UnityEngine;

public class SupportEmailButton : MonoBehaviour
{
	public void SendEmail()
	{
		Debug.Log ("try send email");
		string email = "support@app-support.example";
		string subject = MyEscapeURL ("Easter App");
		string body = MyEscapeURL ("Mobile Easter App");
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	public static string MyEscapeURL (string url)
	{
		// EscapeURL writes spaces as '+', so each '+' is swapped for %20, e.g. "Easter App"
		// becomes "Easter%20App".
		return WWW.EscapeURL (url).Replace ("+", "%20");
	}
}
