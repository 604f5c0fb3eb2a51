/*
 * Activates the app by reading a code from a scanner plugin callback, from Vuforia camera frames
 * decoded with ZXing, or from a text field, then sending a triple MD5 of that code to the
 * activation endpoint. Start subscribes the scanner callbacks. LauchScanner clears the scan gate
 * and starts InitializeCamera, which sets cameraInitialized so Update begins decoding frames.
 * Every input ends in SendToServer, which shows the status panel, posts the hash with id and hands
 * the request to CheckState. The status in the JSON reply picks the outcome: "1" stores Status as
 * activated in PlayerPrefs and loads the AR scene, while "2" and any other value each show their
 * own error label.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using Boomlagoon.JSON;
using ZXing;
using Vuforia;


public class ScannerManager : MonoBehaviour
{
    /// <summary>
    /// Endpoint that receives the POSTed id and hash form fields.
    /// </summary>
    public string url = "https://admin.activation.example/api/activate";

    /// <summary>
    /// Set by CheckInternet from the reachability verifier and forced true by getManualCode; within
    /// this class it is otherwise only logged.
    /// </summary>
    bool InternetAvalible;
    public GUIManager guiManager;
    /// <summary>
    /// Gate for camera decoding: once a frame yields a result and is sent, later results are
    /// ignored until LauchScanner or ResetScan clears it.
    /// </summary>
    public bool flagScan { get; set; }
    public Text customCode;
    public GameObject AutoScanner;
    public GameObject AlertView;
    string dataStr;
    public GameObject LabelErrorStatus2;
    public GameObject LabelErrorStatus3;
    public GameObject LabelStatus;
    public GameObject InternetLabel;
    public GUIManager MenuManager;
    void Start()
    {
        dataStr = string.Empty;
        Screen.orientation = ScreenOrientation.Portrait;
        EasyCodeScanner.Initialize();
        // Plugin callbacks all route into SendToServer, except the closed event, which hands
        // control back to the GUI.
        EasyCodeScanner.OnScannerMessage += onScannerMessage;
        EasyCodeScanner.OnScannerEvent += onScannerEvent;
        EasyCodeScanner.OnDecoderMessage += onDecoderMessage;
        // Created here because Update uses it as soon as cameraInitialized turns true.
        barCodeReader = new BarcodeReader();
    }
     /// <summary>
     /// Sent as the id form field with every activation request.
     /// </summary>
     int id = 4;
   
    public IEnumerator CheckState(WWW www)
    {
        print("State");
        print(www.ToString());

        // Yielding the WWW suspends the coroutine until the request completes, so error and text
        // are read only after that.
        yield return www;

        // A null error means a reply arrived; failures are only logged, leaving the panels as
        // SendToServer set them.
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            ParseJson(www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// Same wait-and-log flow as CheckState, but the reply goes to ParseJsonManual, which loads the
    /// scene through the LoadArScene coroutine and leaves the scanner and alert panels untouched.
    /// </summary>
    public IEnumerator CheckStateManual(WWW www)
    {
        print("StateManual");
        print(www.ToString());

        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
            ParseJsonManual(www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

   

    private void ParseJson(string data)
    {
        Debug.Log(" ParseJson " + data);
        var jsonObj = JSONObject.Parse(data);
      var status =  jsonObj.GetString("status");
        print(status);
        // Status is compared as a string, so only the exact text "1" or "2" matches; any other
        // value falls to default.
        switch (status)
        {
            case "1":
                print("LoadLevel");
                // Persists the activation in PlayerPrefs before the panels are hidden and the
                // scene is left.
                PlayerPrefs.SetString("Status", "activated");
                AutoScanner.SetActive(false);
                AlertView.SetActive(false);
                LabelErrorStatus2.SetActive(false);
                LabelStatus.SetActive(false);
                LabelErrorStatus3.SetActive(false);
                MenuManager.LoadGameArScene();
                break;

            case "2":
                print("Scanner 2");
                AlertView.SetActive(true);
                LabelErrorStatus2.SetActive(true);
                LabelErrorStatus3.SetActive(false);
                LabelStatus.SetActive(false);
                InternetLabel.SetActive(false);
                break;

            default:
                print("Scanner 3");
                AlertView.SetActive(true);
                LabelErrorStatus2.SetActive(false);
                LabelStatus.SetActive(false);
                LabelErrorStatus3.SetActive(true);
                break;
        }
    }

    
    private BarcodeReader barCodeReader;
    private bool cameraInitialized;
    void Update()
    {
        if (cameraInitialized)
        {
            try
            {
                // GetCameraImage asks for the grayscale format that InitializeCamera registered; a
                // null image means no frame is ready yet.
                Vuforia.Image image = CameraDevice.Instance.GetCameraImage(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE);
                if (image == null)
                    return;

                // Gray8 matches the one-byte-per-pixel grayscale buffer, with BufferWidth and
                // BufferHeight as its dimensions.
                Result result = barCodeReader.Decode(image.Pixels, image.BufferWidth, image.BufferHeight, RGBLuminanceSource.BitmapFormat.Gray8);

                // Checking flagScan stops the same code from being sent on every frame while it
                // stays in view.
                if (result != null && !flagScan)
                {
                    print(result.Text);
                      SendToServer(result.Text);
                    Debug.Log(result.Text);
                    flagScan = true;
                }
            }
            catch (Exception)
            {

            }

        }
    }

    private void ParseJsonManual(string data)
    {
        Debug.Log(" ParseJsonManual " + data);
        var jsonObj = JSONObject.Parse(data);
        var status = jsonObj.GetString("status");
        print(status);
        switch (status)
        {
            case "1":
                print("LoadLevel");
                PlayerPrefs.SetString("Status", "activated");
                StartCoroutine(MenuManager.LoadArScene());
                break;

            case "2":

                LabelErrorStatus2.SetActive(true);
                LabelErrorStatus3.SetActive(false);
                LabelStatus.SetActive(false);
                break;

            default:

                LabelErrorStatus2.SetActive(false);
                LabelStatus.SetActive(false);
                LabelErrorStatus3.SetActive(true);
                break;
        }
    }
    public void SendToServer(string value)
    {
        Debug.Log("send to derver = "+value);
        // Puts the panels in a pending state, with scanner, alert and status label shown and the
        // error and internet labels hidden, until ParseJson switches them on the reply.
        InternetLabel.SetActive(false);
        print("HidePanels!!!!! + "+InternetAvalible);
        AutoScanner.SetActive(true);
        LabelErrorStatus2.SetActive(false);
        LabelErrorStatus3.SetActive(false);
        AlertView.SetActive(true);
        LabelStatus.SetActive(true);
        // Only the hash of the code is sent, never the raw text.
        string hash = CalculateMD5(value);
            print(hash);
            WWWForm form = new WWWForm();
            form.AddField("id", id.ToString());
            form.AddField("hash", hash);

            WWW www = new WWW(url, form);
            StartCoroutine(CheckState(www));
    }

    /// <summary>
    /// Hashes three times, each round hashing the previous round's lowercase hex string as UTF-8,
    /// so the server must apply the same chain to compare.
    /// </summary>
    private string CalculateMD5(string value)
    {
        using (MD5 md5Hash = MD5.Create())
        {
            string hash = GetMd5Hash(md5Hash, value);
            string hash2 = GetMd5Hash(md5Hash, hash);
            return GetMd5Hash(md5Hash, hash2);
        }
    }
    static string GetMd5Hash(MD5 md5Hash, string input)
    {
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            // x2 writes each byte as two lowercase hex digits, so 16 MD5 bytes give 32 characters;
            // for example, byte 10 becomes 0a.
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }

  

    /// <summary>
    /// Blocking request that returns one read of up to 80 characters of the body when the status
    /// code is at least 200 and below 299, and an empty string on any exception.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        // All 80 slots are appended, so slots the single Read leaves unfilled stay
                        // in the result as '\0' characters.
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }
    public void CheckInternet()
    {
        // Only the NetVerified state counts as online; when offline, the internet label replaces
        // the status labels.
        InternetAvalible = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
        if (!InternetAvalible)
        {
            InternetLabel.SetActive(true);
            LabelErrorStatus2.SetActive(false);
            LabelErrorStatus3.SetActive(false);
            LabelStatus.SetActive(false);
        }
    }
    private void onScannerMessage(string data)
    {
        Debug.Log("EasyCodeScannerExample - onScannerMessage data=:" + data);
        CheckInternet();
        SendToServer(data);
    }

    private void onScannerEvent(string eventStr)
    {
        Debug.Log("EasyCodeScannerExample - onScannerEvent:" + eventStr);
        // The plugin reports closing through this exact event string.
        if (eventStr == "EVENT_CLOSED") {
            guiManager.backScannerButtonClicked();
        }
    }

    private void onDecoderMessage(string data)
    {
        Debug.Log("EasyCodeScannerExample - onDecoderMessage data:" + data);

        SendToServer(data);
    }



    /// <summary>
    /// 扫码识别结果
    /// </summary>
    /// <param name="dataText"></param>
    private void qrScanFinished(string dataText)
    {
        Debug.Log("=+=+=+=+=check str = "+dataText);
        // Shows the recognized text in the same field that getManualCode reads from.
        customCode.text = dataText;
        Debug.Log("EasyCodeScannerExample - onScannerMessage data=:" + dataText);
        SendToServer(dataText);
    }

   public void LauchScanner()
    {
        AutoScanner.SetActive(true);
        LabelErrorStatus2.SetActive(false);
        LabelErrorStatus3.SetActive(false);
        LabelStatus.SetActive(false);
        InternetLabel.SetActive(false);
        // The gate is cleared before the camera starts so that the first decoded frame is sent.
        flagScan = false;
        StartCoroutine(InitializeCamera());
    }

    private IEnumerator InitializeCamera()
    {

        // Wait for Vuforia to start
        yield return new WaitForSeconds(1.25f);

        // Try register camera image format
        bool isFrameFormatSet = CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE, true);
        Debug.Log(String.Format("FormatSet : {0}", isFrameFormatSet));

        // Force autofocus
        bool isAutoFocus = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        // If continuous autofocus is refused, normal focus is requested; its result is not
        // checked, and the log still shows false.
        if (!isAutoFocus) CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);

        Debug.Log(String.Format("AutoFocus : {0}", isAutoFocus));

        // Set last, so Update pulls frames only after format and focus are configured.
        cameraInitialized = true;

    }

    public void getManualCode()
    {
        print(customCode.text);
        // Marks the connection as available without checking reachability before the typed code is
        // sent.
        InternetAvalible = true;
        SendToServer(customCode.text);
    }
    public void ResetScan()
    {
        // Lets Update send the next decoded code without restarting the camera.
        flagScan = false;
    }







}
