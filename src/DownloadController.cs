/*
 * Downloads language packs for a Unity app and works out which packs are already present under the
 * persistent data folder. A language list comes either from a PlayerPrefs cache (seeded from
 * strJson on first run) or from a web request. Each list entry is tagged with a "check" state by
 * CheckLanguageForErrors and passed to listeners through loadingLanguagesFinishedDelegate.
 * Downloads, unzips, deletions and checks all set langAddedPath, which the outputFilePath and
 * zipPath properties read, so the current folder is shared state. Awake must run before any check,
 * because it sets _instance and fills DefaultLanguages.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using System;
using Procurios.Public;
using System.Text;

public class DownloadController : MonoBehaviour
{

    /// <summary>
    /// Languages whose missing folder CheckLanguageForErrors creates instead of reporting the
    /// language as missed.
    /// </summary>
    private List<String> DefaultLanguages;
    public string Json;
    /// <summary>
    /// Fallback list JSON, stored under "LanguageList" only while that PlayerPrefs key is still
    /// empty.
    /// </summary>
    public string strJson;
    /// <summary>
    /// getButtonsArrayForAppWithId appends the numeric id, so id 3 makes the address end with id=3.
    /// </summary>
    public string url = "http://admin.vendor.example/api/langs?id=";
    public DownloadState state;
    public AudioClip[] arrayOfPuzzleClips;

    /// <summary>
    /// Sent back with every loadingFinishedStateDelegate call so a listener can match the result to
    /// the row that asked for it.
    /// </summary>
    public int InstanceID { get; set; }
    public string jsonAnswer { get; set; }


    public class Person{
        public string Id { get; set; }
        public string Name { get; set; }
        public string Link { get; set; }

    }


    /// <summary>
    /// Current language folder name, overwritten by StartLoadingWithAdress, DeleteLanguage and
    /// CheckLanguageForErrors.
    /// </summary>
    [SerializeField]
    private string langAddedPath = "ru";

    [SerializeField]
    private string zipName = "zipfiles.zip";


    public delegate void DownloadDelegate(float num);
    public event DownloadDelegate downloadDelegate;

    public delegate void DeleteDelegate();
    public event DeleteDelegate deleteDelegate;

    public delegate void LoadingFinishedStateDelegate(DownloadState state,int instanceId);
    public event LoadingFinishedStateDelegate loadingFinishedStateDelegate;

    public delegate void LoadingLanguagesFinishedDelegate(ArrayList infoArray);
    public event LoadingLanguagesFinishedDelegate loadingLanguagesFinishedDelegate;

    public static DownloadController _instance =null;

    /// <summary>
    /// Ends with a slash, for example persistentDataPath + "/en/", so Path.GetDirectoryName returns
    /// the language folder itself rather than its parent.
    /// </summary>
    private string outputFilePath {
        get {
            return Application.persistentDataPath + "/"+langAddedPath + "/";
        }
    }

    private string zipPath
    {
        get{
            return outputFilePath + zipName;
        }
    }

    private void Awake()
    {
        _instance = this;
        DefaultLanguages = new List<string>();
        DefaultLanguages.Add("ru");
        DefaultLanguages.Add("en");
    }

    /// <summary>
    /// Builds the list without the network: once any list is cached, the cache is used instead of
    /// strJson. Each entry dictionary gets a "check" key in place before listeners receive the
    /// list.
    /// </summary>
    public void DefaultLanqugesLoading() {
        string jsonString;
        if (PlayerPrefs.GetString("LanguageList") == string.Empty) {
            PlayerPrefs.SetString("LanguageList",strJson);
            jsonString = strJson;
        } else
        {
            jsonString = PlayerPrefs.GetString("LanguageList");
        }

        IDictionary data = (IDictionary)JSON2.JsonDecode(jsonString);
        ArrayList langsList = (ArrayList)data["langs"];

        for (int i = 0; i < langsList.Count; i++) {
            IDictionary langInfoDic = (IDictionary)langsList[i];
            string langId = (string)langInfoDic["id"];
            langInfoDic.Add("check",CheckLanguageForErrors(langId));
        }
        loadingLanguagesFinishedDelegate.Invoke(langsList);
        // The flag is cleared only after listeners have received the list.
        LanguageManager._instance.flagDefaultLoading = false;
    }

    public void getButtonsArrayForAppWithId(int id) {
        UnityEngine.Debug.Log("getButtonsArrayForAppWithId = " + url + id);
        StartCoroutine(getLanguagesWithAdress(url + id));

    }

    IEnumerator getLanguagesWithAdress(string adressurl)
    {
        Debug.Log("getLanguagesWithAdress = " + adressurl);
       
        var download = new WWW(adressurl);
        // Polls once per frame until the request ends; unlike ExtractObbDatasets, it reports no
        // progress.
        while (!download.isDone)
        {
            
            yield return null;
        }

        if (!string.IsNullOrEmpty(download.error))
        {
            // On error nothing is cached and the list event is not raised.
            loadingFinishedStateDelegate(DownloadState.LoadingHostError, InstanceID);
            Debug.LogError("Error in loading: " + download.error);
        }

        else { jsonAnswer = download.text;
            Debug.Log("levels!" + download.text);
            Debug.Log("list" + download.text);
            // Caching the raw response lets DefaultLanqugesLoading rebuild the list later without
            // a request.
            PlayerPrefs.SetString("LanguageList",download.text);

            IDictionary data = (IDictionary)JSON2.JsonDecode(download.text);
            ArrayList langsList = (ArrayList)data["langs"];
            ArrayList filteredList = new ArrayList();
            for (int i = 0; i < langsList.Count; i++)
            {
                IDictionary langInfoDic = (IDictionary)langsList[i];
                string langId = (string)langInfoDic["id"];
                langInfoDic.Add("check", CheckLanguageForErrors(langId));
                // Entries already shown as buttons are left out, but every entry is still checked,
                // which can create folders for default languages.
                if (!LanguageManager._instance.ButtonsListIds.Contains(langId))
                {
                    filteredList.Add(langInfoDic);
                }
            }

            Debug.Log("array " + filteredList.Count);


            loadingLanguagesFinishedDelegate.Invoke(filteredList);
            
        }
    }


    public void StartLoadingWithAdress(string URLAdress, string languageID) {
        // Keeps the id to one folder name, so outputFilePath stays inside persistentDataPath.
        if (!IsLanguageFolderName(languageID))
        {
            Debug.LogError("Invalid language id: " + languageID);
            loadingFinishedStateDelegate(DownloadState.LoadingFilePathError, InstanceID);
            return;
        }
        langAddedPath = languageID;
        StartCoroutine(ExtractObbDatasets(URLAdress));
    }

    IEnumerator ExtractObbDatasets(string adressurl)
    {
        // A list check or another row's download may change the shared folder and row meanwhile.
        string languageID = langAddedPath;
        int instanceID = InstanceID;
        if (!Directory.Exists(Path.GetDirectoryName(outputFilePath)))
            Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));

        var download = new WWW(adressurl);
        while (!download.isDone)
        {
            // Progress from 0 to 1 goes to listeners once per frame while the download runs.
            downloadDelegate(download.progress);
            yield return null;
        }
        // Putting the captured values back after the wait makes the archive land in the folder the
        // download began for and makes the result report its own row.
        langAddedPath = languageID;
        InstanceID = instanceID;

        if (!string.IsNullOrEmpty(download.error))
        {
            loadingFinishedStateDelegate(DownloadState.LoadingHostError, InstanceID);
            Debug.LogError("Error in loading: " +download.error);
        }

        else
        {
            string path = outputFilePath + zipName;
            UnityEngine.Debug.Log("outputFilePath = " + outputFilePath);
            // The archive is written to the same path that zipPath returns, so Unzip can find it.
            File.WriteAllBytes(path, download.bytes);
            Unzip();

        }
    }

    /// <summary>
    /// Extracts the archive into the current language folder, raises LoadingSuccess, and then
    /// deletes the archive.
    /// </summary>
    void Unzip() {
        if (!File.Exists(zipPath)){
            Debug.LogError(zipPath + "is not found!");
            loadingFinishedStateDelegate(DownloadState.LoadingFilePathError, InstanceID);
            System.Diagnostics.Process.Start(Path.GetDirectoryName(outputFilePath));
            return;
        }

        Debug.Log("zip path - " + zipPath);
        Debug.Log("outputFilePath  - " +outputFilePath);
        ZipUtil.Unzip(zipPath, outputFilePath);
        loadingFinishedStateDelegate(DownloadState.LoadingSuccess, InstanceID);
      
        if (File.Exists(zipPath))
        {
            File.Delete(zipPath);
        }
    }

    /// <summary>
    /// Takes a full archive path and extracts it into the current langAddedPath folder. It neither
    /// raises a success event nor deletes the archive.
    /// </summary>
    public void DefaultUnzip(string fileName) {
        if (!File.Exists(fileName))
        {
            Debug.LogError(zipPath + "is not found!");
            loadingFinishedStateDelegate(DownloadState.LoadingFilePathError, InstanceID);
            return;
        }
        ZipUtil.Unzip(fileName, outputFilePath);
    }

    /// <summary>
    /// Points langAddedPath at the language, then removes its folder recursively. deleteDelegate is
    /// raised only when it has a subscriber.
    /// </summary>
    public void DeleteLanguage(string languageID) {
        if (!IsLanguageFolderName(languageID))
        {
            Debug.LogError("Invalid language id: " + languageID);
            return;
        }
        langAddedPath = languageID;
        DirectoryInfo folder = new DirectoryInfo(outputFilePath);
        FileInfo[] fileArray = folder.GetFiles("*.mp3");
        foreach (var file in fileArray)
        {
            File.Delete(file.ToString());
        }
        Directory.Delete(outputFilePath, true);

        if (deleteDelegate != null)
        {
            deleteDelegate.Invoke();
        }
    }

    /// <summary>
    /// "fr" passes; an empty string, ".", "..", "a/b", "a\b" and names with invalid file-name
    /// characters fail.
    /// </summary>
    private static bool IsLanguageFolderName(string languageID) {
        if (string.IsNullOrEmpty(languageID) || languageID == "." || languageID == "..")
        {
            return false;
        }
        if (languageID.IndexOf('/') >= 0 || languageID.IndexOf('\\') >= 0)
        {
            return false;
        }
        return languageID.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// Returns LanguageMissedState for bad ids and missing non-default folders. It checks every
    /// expected clip for languages other than ru and en, which are always complete once their
    /// folder exists.
    /// </summary>
    public LanguageCheckerState CheckLanguageForErrors(string languageID) {
        if (!IsLanguageFolderName(languageID))
        {
            return LanguageCheckerState.LanguageMissedState;
        }
        string directoryPath = Application.persistentDataPath + "/" +languageID + "/";
        if (!Directory.Exists(Path.GetDirectoryName(directoryPath))) {
            // A default language with no folder gets an empty one and is then treated as present.
            if (DefaultLanguages.Contains(languageID))
            {
                langAddedPath = languageID;
                Directory.CreateDirectory(Application.persistentDataPath + "/" + languageID);

            }

            else
            {
                return LanguageCheckerState.LanguageMissedState;
            }
        }


        if (languageID != "ru" && languageID != "en")
        {
            langAddedPath = languageID;
            DirectoryInfo directory = new DirectoryInfo(directoryPath);
            string[] directoryArray = Directory.GetFiles(directoryPath, "*.mp3");
            // Each name in AudioClipsManager's list must exist as directoryPath + name + ".mp3",
            // compared as a full string against the paths that Directory.GetFiles returns.
            foreach (var clipName in AudioClipsManager._instance.AudioClipsArray)
            {
                string clipPath = directoryPath + clipName + ".mp3";
                bool wasClipFinded = false;
                foreach (var directoryClip in directoryArray)
                {
                    if (clipPath == directoryClip)
                    {
                        wasClipFinded = true;
                    }
                }
                if (!wasClipFinded)
                {
                    // The first missing clip decides the result. With 12 mp3 files present but one
                    // clip absent, the pack is partly there and returns
                    // LanguageCompleteErrorState; with 5 or fewer files, it returns
                    // LanguageMissedState.
                    if (directory.GetFiles("*.mp3").Length > 5)
                    {
                        return LanguageCheckerState.LanguageCompleteErrorState;
                    }
                    else
                    {
                        return LanguageCheckerState.LanguageMissedState;
                    }
                }
            }
            // With every clip present, the language stored under PlayerPrefs "Language" counts as
            // installed and any other language as complete.
            if (PlayerPrefs.GetString("Language") == languageID)
            {
                return LanguageCheckerState.LanguageInstalledState;
            }
            return LanguageCheckerState.LanguageCompleteState;
        }
        return LanguageCheckerState.LanguageCompleteState;
    }
}
