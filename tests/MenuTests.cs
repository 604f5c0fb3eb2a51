/*
 * Runs the menu scene headless through the Menu and EngineLoop helpers and checks the language
 * list, pack download, check and deletion, code activation against the local server, scene
 * loading, the support mail, the help panel, the page dots, audio and the menu animations.
 * Assertions read the scene back by object path. Play stands in for waiting: it plays frames until
 * a condition holds, so coroutines and HTTP replies have time to finish. Pack and Hash build the
 * expected values: the clip folders that the pack checks read, and the request bodies the server
 * records as activations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in holds one scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh menu scene, as the start builds it, over its own persistent-data folder.
public class MenuTests
{
    /// <summary>
    /// A language id appended names a row, so Rows + "de" is the German row, and "/Label" or
    /// "/DownloadBtn" after it reaches that row's children.
    /// </summary>
    const string Rows = "LanguagesPanel/Content/LocalisationItem_";
    /// <summary>
    /// xUnit makes one instance per test, so each test gets its own new temporary folder.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("menu-test").FullName;

    public MenuTests()
    {
        EngineLoop.Reset();
        // The path is set before Menu.Build, so anything the menu reads or writes while it is
        // built uses this test's folder.
        Application.persistentDataPath = data;
        Menu.Build();
        // The list is cleared under its lock so that later assertions count only this test's
        // activations, since several of them check an exact count.
        lock (Menu.Server.Activations) Menu.Server.Activations.Clear();
    }

    static ScannerManager Scanner { get { return GameObject.Find("Managers").GetComponent<ScannerManager>(); } }

    /// <summary>
    /// Checks until before each of at most 200 frames, then once more after the loop. If the
    /// condition first holds after frame 200, the final call still returns true; if it never holds,
    /// Play returns false.
    /// </summary>
    static bool Play(Func<bool> until)
    {
        for (int i = 0; i < 200 && !until(); i++) EngineLoop.Frame();
        return until();
    }

    /// <summary>
    /// The default of 5 rows is ru, en and the server's de, fr and es.
    /// </summary>
    static void OpenList(int rows = 5)
    {
        Menu.Run("tap Menu/LangButton");
        Assert.True(Play(() => LanguageManager._instance.ButtonsListIds.Count == rows));
        EngineLoop.Frame();
    }

    static TextButton Row(string id) { return GameObject.Find(Rows + id).GetComponent<TextButton>(); }

    /// <summary>
    /// For the download button and then the delete button, gives "hidden" when inactive, otherwise
    /// "shown+taps:" if enabled or "shown:" if not, followed by the sprite name. For example,
    /// "shown:ReadySprite hidden" is a disabled download button showing ReadySprite with no delete
    /// button.
    /// </summary>
    static string Buttons(TextButton row)
    {
        return string.Join(" ", new[] { row.DownloadBtn, row.DeleteBtn }.Select(b => !b.gameObject.activeSelf ? "hidden" : (b.enabled ? "shown+taps:" : "shown:") + b.image.sprite.name));
    }

    /// <summary>
    /// Writes empty .mp3 files named after the first clips entries of AudioClipsArray. As the check
    /// test shows, 5 such clips count as missing, 6 as complete with an error and 7 as complete,
    /// although the files are empty.
    /// </summary>
    void Pack(string id, int clips)
    {
        Directory.CreateDirectory(Path.Combine(data, id));
        foreach (string clip in AudioClipsManager._instance.AudioClipsArray.Take(clips)) File.WriteAllText(Path.Combine(data, id, clip + ".mp3"), "");
    }

    /// <summary>
    /// MD5 is applied three times, each time to the lowercase hex of the previous result, and the
    /// result is prefixed with the form fields the server is expected to record for one activation.
    /// </summary>
    static string Hash(string code)
    {
        for (int i = 0; i < 3; i++) code = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(code)));
        return "id=4&hash=" + code;
    }

    /// <summary>
    /// Reads the sprite names of Dot0 to Dot5, in order.
    /// </summary>
    static string[] Dots() { return Enumerable.Range(0, 6).Select(i => GameObject.Find("Menu/Dots/Dot" + i).GetComponent<UISprite>().spriteName).ToArray(); }

    [Fact]
    public void ListShowsRuAndEnReadyThenTheServersOtherLanguages()
    {
        OpenList();
        // ru and en come first and are ready without any download; the server's other languages
        // follow.
        Assert.Equal(new[] { "ru", "en", "de", "fr", "es" }, LanguageManager._instance.ButtonsListIds);
        Assert.Equal("shown:ReadySprite hidden", Buttons(Row("ru")));
        Assert.Equal("shown:ReadySprite hidden", Buttons(Row("en")));
        Assert.Equal("shown+taps:DownloadSprite hidden", Buttons(Row("de")));
    }

    [Fact]
    public void CachedListIsShownFirstAndTheServerAddsOnlyTheRest()
    {
        // A list already cached in PlayerPrefs is shown in its own order, and the server's reply
        // adds only the ids it lacks, so de keeps its cached label.
        PlayerPrefs.SetString("LanguageList", "{\"langs\":[{\"id\":\"ru\",\"name\":\"Russian\"},{\"id\":\"de\",\"name\":\"German\"}]}");
        OpenList();
        Assert.Equal(new[] { "ru", "de", "en", "fr", "es" }, LanguageManager._instance.ButtonsListIds);
        Assert.Equal("German", GameObject.Find(Rows + "de/Label").GetComponent<Text>().text);
    }

    [Fact]
    public void DownloadUnzipsThePackAndShowsItReady()
    {
        OpenList();
        // fr holds 6 clips, which counts as complete with an error. The assertion on 6 files below
        // shows that checking fr while de loads leaves fr's folder as it was.
        Pack("fr", 6);
        Row("de").DownloadButtonClick();
        // The list's check of an installed pack comes while de loads, as at a start with the list cached.
        DownloadController._instance.CheckLanguageForErrors("fr");
        // The progress bar is already shown before any frame has played.
        Assert.True(Row("de").ProgressBar.gameObject.activeSelf);
        // The delete button appears once the pack is unzipped, so the test waits for it.
        Assert.True(Play(() => Row("de").DeleteBtn.gameObject.activeSelf));
        Assert.All(AudioClipsManager._instance.AudioClipsArray, clip => Assert.True(File.Exists(Path.Combine(data, "de", clip + ".mp3"))));
        Assert.Equal(6, Directory.GetFiles(Path.Combine(data, "fr")).Length);
        Assert.Equal("shown:ReadySprite shown+taps:DeleteSprite", Buttons(Row("de")));
        Assert.False(Row("de").ProgressBar.gameObject.activeSelf);
    }

    [Fact]
    public void DownloadWithAClipMissingShowsTheErrorAndAServerFailureTheDownloadAgain()
    {
        OpenList();
        // fr is started by a direct call and es by a tap. fr's pack lacks a clip, so it ends with
        // ErrorSprite; es's request fails, so es only offers the download again.
        Row("fr").DownloadButtonClick();
        Menu.Run("tap " + Rows + "es/DownloadBtn");
        Assert.True(Play(() => Row("fr").DeleteBtn.gameObject.activeSelf && Row("es").DownloadBtn.gameObject.activeSelf));
        Assert.Equal("shown+taps:DownloadSprite shown:ErrorSprite", Buttons(Row("fr")));
        Assert.Equal("shown+taps:DownloadSprite hidden", Buttons(Row("es")));
    }

    [Fact]
    public void DeleteRemovesThePackAndOffersTheDownloadAgain()
    {
        Pack("de", 7);
        OpenList();
        Menu.Run("tap " + Rows + "de/DeleteBtn");
        Assert.False(Directory.Exists(Path.Combine(data, "de")));
        Assert.Equal("shown+taps:DownloadSprite hidden", Buttons(Row("de")));
    }

    [Fact]
    public void RowStatesDecideWhichButtonsShowAndTakeTaps()
    {
        Pack("de", 7);
        OpenList();
        TextButton de = Row("de"), ru = Row("ru");
        // An installed language shows Ready and Delete, but neither takes taps; a complete pack
        // with an error offers Download and shows the error; ru, even when installed, never shows
        // a delete button.
        de.LanguageState = LanguageCheckerState.LanguageInstalledState;
        de.CheckButtonState();
        Assert.Equal("shown:ReadySprite shown:DeleteSprite", Buttons(de));
        de.LanguageState = LanguageCheckerState.LanguageCompleteErrorState;
        de.CheckButtonState();
        Assert.Equal("shown+taps:DownloadSprite shown:ErrorSprite", Buttons(de));
        ru.LanguageState = LanguageCheckerState.LanguageInstalledState;
        ru.CheckButtonState();
        Assert.Equal("shown:ReadySprite hidden", Buttons(ru));

        de.LanguageState = LanguageCheckerState.LanguageCompleteState;
        de.CheckButtonState();
        // With DeleteSprite swapped out, the tap below is expected to leave the folder alone, so
        // deletion depends on the sprite the button shows.
        de.DeleteBtn.image.sprite = Sprite.Create(new Texture2D(1, 1) { name = "Renamed" }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        Menu.Run("tap " + Rows + "de/DeleteBtn");
        Assert.True(Directory.Exists(Path.Combine(data, "de")));
        Assert.Equal("shown:ReadySprite shown+taps:Renamed", Buttons(de));
    }

    [Fact]
    public void ChoosingALanguageSetsItAndTheMenuShowsIt()
    {
        OpenList();
        Menu.Run("tap " + Rows + "ru");
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.Equal("ru", LocalizationManager.CurrentLanguageCode);
        Assert.Equal("ru", PlayerPrefs.GetString("Language"));
        Assert.False(GameObject.Find("LanguagesPanel"));
        // The menu's label has the name padded with a space on each side, and the flag's sprite
        // name is the language name followed by 1.
        Assert.Equal(" Russian ", GameObject.Find("Menu/LangButton/Label").GetComponent<Text>().text);
        Assert.Equal("Russian1", GameObject.Find("Menu/LangButton/Flag").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ActiveLanguageIsTheRowsOnlyWhenComplete()
    {
        Pack("de", 7);
        PlayerPrefs.SetString("Language", "fr");
        OpenList();
        // Opening the list leaves the saved fr as it is, even though fr has no pack.
        Assert.Equal("fr", PlayerPrefs.GetString("Language"));
        Menu.Run("tap " + Rows + "de");
        Assert.Equal("de", PlayerPrefs.GetString("Language"));
        Menu.Run("tap Menu/LangButton");
        Menu.Run("tap " + Rows + "es");
        Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
        // es has no pack, so it becomes current but the saved language falls back to en; de, with
        // 7 clips, was saved as itself.
        Assert.Equal("en", PlayerPrefs.GetString("Language"));
    }

    [Fact]
    public void LanguageCheckTellsMissingBrokenCompleteAndInstalledPacks()
    {
        DownloadController download = DownloadController._instance;
        // An id that climbs out of the data folder counts as missing, and en counts as complete
        // without any folder.
        Assert.Equal(LanguageCheckerState.LanguageMissedState, download.CheckLanguageForErrors("../de"));
        Assert.Equal(LanguageCheckerState.LanguageCompleteState, download.CheckLanguageForErrors("en"));
        Assert.Equal(LanguageCheckerState.LanguageMissedState, download.CheckLanguageForErrors("de"));
        Pack("de", 5);
        Assert.Equal(LanguageCheckerState.LanguageMissedState, download.CheckLanguageForErrors("de"));
        Pack("de", 6);
        Assert.Equal(LanguageCheckerState.LanguageCompleteErrorState, download.CheckLanguageForErrors("de"));
        Pack("de", 7);
        Assert.Equal(LanguageCheckerState.LanguageCompleteState, download.CheckLanguageForErrors("de"));
        PlayerPrefs.SetString("Language", "de");
        // Once the complete pack is the saved language, it counts as installed.
        Assert.Equal(LanguageCheckerState.LanguageInstalledState, download.CheckLanguageForErrors("de"));
    }

    [Fact]
    public void IdsWithAPathAreRefused()
    {
        var states = new List<DownloadState>();
        DownloadController._instance.loadingFinishedStateDelegate += (state, id) => states.Add(state);
        // The refusal is reported through the delegate before the call returns, since no frame is
        // played before the assertion.
        DownloadController._instance.StartLoadingWithAdress(Menu.Server.Url + "packs/de.zip", "de/..");
        Assert.Equal(new[] { DownloadState.LoadingFilePathError }, states);
        DownloadController._instance.DeleteLanguage("de/..");
        // "de/.." resolves to the data folder itself, which must survive the delete.
        Assert.True(Directory.Exists(data));
    }

    [Fact]
    public void CameraCodeIsSentOnceUntilResetAndTheRefusalShown()
    {
        Menu.Run("tap Menu/ScanButton");
        Menu.Run("camera CODE-1");
        Assert.True(Play(() => Scanner.LabelErrorStatus3.activeSelf));
        Assert.True(Scanner.AlertView.activeSelf);
        Menu.Run("wait 0.3");
        // After 0.3 s more of the same code in view, still only one request has been sent; tapping
        // OK lets the code be sent a second time.
        Assert.Equal(new[] { Hash("CODE-1") }, Menu.Server.Activations);
        Menu.Run("tap Scanner/AlertView/OkButton");
        Assert.True(Play(() => Menu.Server.Activations.Count == 2));
    }

    [Fact]
    public void PluginScanIsSentAndItsCloseEventClosesTheScanner()
    {
        Menu.Run("tap Menu/ScanButton");
        Menu.Run("send EasyCodeScanner OnScannerMessage CODE-2");
        Assert.True(Play(() => Scanner.LabelErrorStatus3.activeSelf));
        Assert.Equal(Hash("CODE-2"), Assert.Single(Menu.Server.Activations));
        // The plugin's closed event hides the scanner at once, with no frame played.
        Menu.Run("send EasyCodeScanner OnScannerEvent EVENT_CLOSED");
        Assert.False(Scanner.AutoScanner.activeSelf);
    }

    [Fact]
    public void TypedCodeIsSentAndTheRefusalShown()
    {
        Menu.Run("type Menu/CodeInput CODE 3");
        Menu.Run("tap Menu/SendCodeButton");
        Assert.True(Play(() => Scanner.LabelErrorStatus3.activeSelf));
        Assert.True(Scanner.AlertView.activeSelf);
        Assert.Equal(Hash("CODE 3"), Assert.Single(Menu.Server.Activations));

        // The label is hidden first, so that its reappearance can only come from this hand-built
        // request, whose hash of x the server refuses.
        Scanner.LabelErrorStatus3.SetActive(false);
        var form = new WWWForm();
        form.AddField("hash", "x");
        Scanner.StartCoroutine(Scanner.CheckStateManual(new WWW(Menu.Server.Url + "api/activate", form)));
        Assert.True(Play(() => Scanner.LabelErrorStatus3.activeSelf));
    }

    [Fact]
    public void BehindTheActivationTheArSceneLoads()
    {
        GUIManager gui = GameObject.Find("Managers").GetComponent<GUIManager>();
        // Both ways of loading reach ArScene without a frame being played; the scene is set back
        // to Menu first, so the second assertion checks the coroutine.
        gui.LoadGameArScene();
        Assert.Equal("ArScene", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Menu");
        gui.StartCoroutine(gui.LoadArScene());
        Assert.Equal("ArScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SupportButtonOpensTheMail()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // The stub's OpenURL only prints, so the output is captured, and it is restored in finally
        // even if the tap throws.
        Console.SetOut(output);
        try { Menu.Run("tap Menu/SupportButton"); }
        finally { Console.SetOut(console); }
        // Subject and body arrive URL-escaped, with each space written as %20.
        Assert.Contains("OpenURL: mailto:support@app-support.example?subject=Easter%20App&body=Mobile%20Easter%20App\n", output.ToString());
    }

    [Fact]
    public void HelpPanelClosesByItsButton()
    {
        Menu.Run("tap Menu/HelpButton");
        Assert.True(GameObject.Find("HelpPanel"));
        Menu.Run("tap HelpPanel/CloseButton");
        Assert.False(GameObject.Find("HelpPanel"));
    }

    [Fact]
    public void SwipeLightsTheCentredItemsDotOnly()
    {
        EngineLoop.Frame();
        Menu.Run("swipe Menu/UIGrid/Item2");
        // Centring Item2 lights Dot2 alone. Centring on an object that is not one of the grid's
        // items leaves the dots as they were.
        string[] lit = { "page_control", "page_control", "page_control_active", "page_control", "page_control", "page_control" };
        Assert.Equal(lit, Dots());
        GameObject.Find("UIGrid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("Menu/Dots").transform);
        Assert.Equal(lit, Dots());
    }

    [Fact]
    public void SoundPlaysUnderItsEmitterOrAtAPointForTheClipsLength()
    {
        // 4410 samples at 44100 Hz give a 0.1 s clip, so both sources end within a few frames.
        AudioClip clip = AudioClip.Create("chime", 4410, 1, 44100, false);
        Transform emitter = GameObject.Find("Menu/HelpButton").transform;
        AudioSource source = AudioManager.Instance.Play(clip, emitter, 0.5f);
        Assert.Same(emitter, source.transform.parent);
        Assert.Equal("Audio: chime", source.name);
        Assert.True(source.isPlaying);
        Assert.Equal(0.5f, source.volume);
        AudioSource placed = AudioManager.Instance.Play(clip, new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), placed.transform.position);
        // A destroyed object converts to false, so this waits until both sources have removed
        // themselves.
        Assert.True(Play(() => !source && !placed));
    }

    [Fact]
    public void AudioManagerIsMadeWhenMissingAndASecondOneGoes()
    {
        Assert.Same(GameObject.Find("Managers").GetComponent<AudioManager>(), AudioManager.Instance);
        // A second manager goes as soon as it is added, so it converts to false.
        Assert.False(new GameObject("Second").AddComponent<AudioManager>());
        EngineLoop.Reset();
        // After Reset no manager is left in the scene, so Instance makes one under this name.
        Assert.Equal("MyAudioManager", AudioManager.Instance.name);
    }

    [Fact]
    public void MenuAnimationsMoveAsFramesPlay()
    {
        Menu.Run("wait 1");
        Transform bird = GameObject.Find("Menu/BirdJump").transform, hands = GameObject.Find("Menu/BirdShakeHands").transform;
        Transform sun = GameObject.Find("Menu/Sun").transform;
        // After 1 s of play, each animated object is expected to have moved from its starting
        // value and to stay within its range.
        Assert.InRange(bird.localPosition.y, 97f, 140.5f);
        Assert.NotEqual(100f, bird.localPosition.y);
        Assert.NotNull(bird.GetComponent<Image>().sprite);
        Assert.InRange(hands.localPosition.x, 119.5f, 180.5f);
        Assert.Equal(180f, hands.localEulerAngles.y);
        Assert.NotNull(hands.GetComponent<Image>().sprite);
        Assert.NotEqual(new Vector3(0, 200, 0), sun.localPosition);
        Assert.NotEqual(1f, sun.localScale.x);
        Assert.NotEqual(0f, GameObject.Find("Menu/Sun/Rays").transform.localEulerAngles.z);
        Assert.NotEqual(1f, GameObject.Find("Menu/ScanButton/Icon").transform.localScale.x);
        Assert.True(GameObject.Find("Menu/Rain").transform.localPosition.x < 300f);
    }

    [Fact]
    public void PagesStartIsReadAndAFailedRequestGivesNothing()
    {
        string page = Scanner.GetHtmlFromUri(Menu.Server.Url + "api/langs?id=4");
        // Exactly 80 characters are expected, of which the first 63 are checked.
        Assert.Equal(80, page.Length);
        Assert.StartsWith("{\"langs\":[{\"id\":\"ru\",\"name\":\"Russian\",\"link\":\"http://127.0.0.1:", page);
        // A path the server does not serve gives an empty string, not an exception.
        Assert.Equal("", Scanner.GetHtmlFromUri(Menu.Server.Url + "nothing"));
    }

    [Fact]
    public void BundledPackIsUnzippedIntoTheCurrentLanguageFolder()
    {
        string zip = Path.Combine(data, "bundle.zip");
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create)) archive.CreateEntry("egg.mp3");
        DownloadController._instance.DefaultUnzip(zip);
        // The bundled zip is extracted into ru, the current language's folder.
        Assert.True(File.Exists(Path.Combine(data, "ru", "egg.mp3")));

        var states = new List<DownloadState>();
        DownloadController._instance.loadingFinishedStateDelegate += (state, id) => states.Add(state);
        DownloadController._instance.DefaultUnzip(Path.Combine(data, "missing.zip"));
        // A zip that does not exist is reported as LoadingFilePathError through the same delegate.
        Assert.Equal(new[] { DownloadState.LoadingFilePathError }, states);
    }
}
