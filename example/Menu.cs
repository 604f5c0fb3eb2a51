// The host's part, which Unity plays on a device: builds the menu scene as the scene file would hold
// it, points it at the stand-in servers, plays frames and takes typed commands, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Menu
{
    /// <summary>
    /// Its constructor runs before the field's first read, so the server is already listening when
    /// Build reads its Url for the download and activation components.
    /// </summary>
    public static readonly StandInServer Server = new StandInServer();
    static AudioClip click;

    public static void Main(string[] args)
    {
        // The first argument names the data folder; without one it is menu-data under the current
        // directory, made absolute either way.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "menu-data");
        Build();
        // This first frame calls Start on every active, enabled behaviour that Build added, so
        // LanguageManager subscribes to DownloadController and makes its loading calls before any
        // command is read.
        EngineLoop.Frame();
        Console.WriteLine("Commands: tap PATH | type PATH TEXT | swipe PATH | camera [TEXT] | send PATH METHOD [ARG] | wait SECONDS | show");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A failing command is printed with its message and the loop goes on, so one bad line
            // does not end the session.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("Cannot: " + line + " (" + e.Message + ")"); }
        }
    }

    public static void Build()
    {
        SceneManager.LoadScene("Menu");
        // 22050 samples at 44100 Hz on one channel make a half-second clip.
        click = AudioClip.Create("click", 22050, 1, 44100, false);
        var managers = new GameObject("Managers");
        var download = managers.AddComponent<DownloadController>();
        download.strJson = "{\"langs\":[{\"id\":\"ru\",\"name\":\"Russian\"},{\"id\":\"en\",\"name\":\"English\"}]}";
        // The server matches the path only, so whatever is appended after id= gets the same
        // five-language list.
        download.url = Server.Url + "api/langs?id=";
        managers.AddComponent<AudioClipsManager>().AudioClipsArray = new[] { "egg", "rabbit", "chick", "basket", "bell", "candle", "willow" };
        managers.AddComponent<AudioManager>();
        var gui = managers.AddComponent<GUIManager>();
        var languages = managers.AddComponent<LanguageManager>();
        var scanner = managers.AddComponent<ScannerManager>();
        scanner.url = Server.Url + "api/activate";
        scanner.guiManager = scanner.MenuManager = gui;

        var menu = new GameObject("Menu");
        GameObject langButton = Child(menu, "LangButton", 0, 300);
        var current = langButton.AddComponent<CurrentLanguageText>();
        current.LangLabel = Child(langButton, "Label").AddComponent<Text>();
        current.LangImage = Child(langButton, "Flag").AddComponent<Image>();
        // The panel is a root object, not under Menu, so show lists it apart and a path to it
        // starts at LanguagesPanel.
        GameObject panel = gui.LanguagesPanel = new GameObject("LanguagesPanel");
        Tap(langButton, () => panel.SetActive(true));
        GameObject content = Child(panel, "Content");
        GameObject row = Child(content, "Row");
        // This row is a template: LanguageManager copies it under Content once per language, and
        // each copy's remapped listeners call the copy's own TextButton.
        var text = languages.buttonPrefab = row.AddComponent<TextButton>();
        languages.listContent = content.transform;
        languages.guiManager = gui;
        Tap(row, text.SetupLanguage);
        text.langText = Child(row, "Label").AddComponent<Text>();
        text.langImage = Child(row, "Flag").AddComponent<Image>();
        text.DownloadBtn = Tap(Child(row, "DownloadBtn"), text.DownloadButtonClick);
        text.DeleteBtn = Tap(Child(row, "DeleteBtn"), text.DeleteButtonClick);
        text.ProgressBar = Child(row, "ProgressBar").AddComponent<Slider>();
        text.DeleteSprite = Art("DeleteSprite");
        text.ErrorSprite = Art("ErrorSprite");
        text.LoadSprite = Art("DownloadSprite");
        text.ReadySprite = Art("ReadySprite");
        // The template is hidden so that it is never shown or found by path; each copy is switched
        // on when it is made.
        row.SetActive(false);
        panel.SetActive(false);

        GameObject help = new GameObject("HelpPanel");
        Tap(Child(menu, "HelpButton", -200, 300), () => help.SetActive(true));
        GameObject close = Child(help, "CloseButton");
        close.AddComponent<CloseHelpButtonAction>().HelpPanel = help;
        Tap(close, close.GetComponent<CloseHelpButtonAction>().CloseHelpPanelAction);
        help.SetActive(false);
        GameObject support = Child(menu, "SupportButton", 200, 300);
        Tap(support, support.AddComponent<SupportEmailButton>().SendEmail);

        // One object is the GUI's ScannerPanel, the scanner's AutoScanner and scan here, so
        // BackButton hides exactly this panel.
        GameObject scan = gui.ScannerPanel = scanner.AutoScanner = new GameObject("Scanner");
        GameObject alert = scanner.AlertView = Child(scan, "AlertView");
        scanner.LabelStatus = Child(alert, "LabelStatus");
        scanner.LabelErrorStatus2 = Child(alert, "LabelErrorStatus2");
        scanner.LabelErrorStatus3 = Child(alert, "LabelErrorStatus3");
        scanner.InternetLabel = Child(alert, "InternetLabel");
        Button ok = Tap(Child(alert, "OkButton"), scanner.ResetScan);
        // Listeners run in the order added: ResetScan first, then the alert is hidden.
        ok.onClick.AddListener(() => alert.SetActive(false));
        Tap(Child(scan, "BackButton"), gui.backScannerButtonClicked);
        alert.SetActive(false);
        scan.SetActive(false);
        GameObject scanButton = Child(menu, "ScanButton", 0, -300);
        Tap(scanButton, scanner.LauchScanner);
        Child(scanButton, "Icon").AddComponent<ScanScaleImage>();
        // The type command writes a code into this Text; tapping SendCodeButton then runs
        // getManualCode.
        scanner.customCode = Child(menu, "CodeInput", 0, -400).AddComponent<Text>();
        Tap(Child(menu, "SendCodeButton", 200, -400), scanner.getManualCode);

        GameObject grid = Child(menu, "UIGrid");
        grid.AddComponent<UICenterOnChild>();
        var dots = menu.AddComponent<DotsHandler>();
        // There are six items 400 apart, from Item0 at x 0 to Item5 at x 2000; swiping to Item2
        // moves UIGrid to x -800.
        dots.items = Enumerable.Range(0, 6).Select(i => Child(grid, "Item" + i, 400 * i, 0)).ToArray();
        GameObject dotsRow = Child(menu, "Dots", -50, -200);
        dots.dots = Enumerable.Range(0, 6).Select(i => Child(dotsRow, "Dot" + i, 20 * i, 0)).ToArray();
        foreach (GameObject dot in dots.dots) dot.AddComponent<UISprite>().spriteName = dot.name == "Dot0" ? "page_control_active" : "page_control";

        GameObject jumper = Child(menu, "BirdJump", -150, 100);
        var jump = jumper.AddComponent<BirdJumpScript>();
        jump.amplitudeY = 40;
        jump.RunFrontY = true;
        jump.gameBirdImage = jumper.AddComponent<Image>();
        // Range(1, 4) yields 1 to 4, giving the sprites bird_jump1 to bird_jump4.
        jump.birdSprites = Enumerable.Range(1, 4).Select(i => Art("bird_jump" + i)).ToArray();
        GameObject waver = Child(menu, "BirdShakeHands", 150, 100);
        var shake = waver.AddComponent<BirdShakeHandsScript>();
        shake.amplitudeX = 30;
        shake.RunFront = true;
        shake.gameBirdImage = waver.AddComponent<Image>();
        shake.birdSprites = Enumerable.Range(1, 3).Select(i => Art("bird_hands" + i)).ToArray();
        GameObject sun = Child(menu, "Sun", 0, 200);
        var path = sun.AddComponent<SunMovementUIScript>();
        path.amplitudeX = 20;
        path.amplitudeY = 10;
        path.RunFront = path.RunFrontY = true;
        sun.AddComponent<SunScaleImage>();
        Child(sun, "Rays").AddComponent<RotateSunY>();
        Child(menu, "Rain", 300, 250).AddComponent<RainFall>().fallSpeed = 1f;
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ');
        // rest is the text after the command's fixed words: send skips three, camera one and every
        // other command two, so type CodeInput hello world gives hello world.
        string rest = string.Join(" ", words.Skip(words[0] == "send" ? 3 : words[0] == "camera" ? 1 : 2));
        switch (words[0])
        {
            case "tap":
                // GameObject.Find returns null for a missing object, and GetComponent returns null
                // for a missing Button; either fails the test below.
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (!button || !button.enabled) throw new InvalidOperationException("no active, enabled button there");
                AudioManager.Instance.Play(click, button.transform);
                button.onClick.Invoke();
                break;
            case "type":
                // An object without a Text throws NullReferenceException here, which Main catches
                // and reports.
                GameObject.Find(words[1]).GetComponent<Text>().text = rest;
                break;
            case "swipe":
                Transform item = GameObject.Find(words[1]).transform;
                item.parent.GetComponent<UICenterOnChild>().CenterOn(item);
                break;
            case "camera":
                Vuforia.CameraDevice.Instance.Hold(words.Length > 1 ? rest : null);
                break;
            case "send":
                GameObject.Find(words[1]).SendMessage(words[2], words.Length > 3 ? rest : null);
                break;
            case "wait":
                // Each pass plays one 0.02 s frame, so wait 1 plays about 50 frames before the
                // closing frame below.
                for (float t = 0f; t < float.Parse(words[1]); t += Time.deltaTime) EngineLoop.Frame();
                break;
            case "show":
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, "");
                break;
            default:
                throw new InvalidOperationException("unknown command");
        }
        // Every command that completes ends with one more frame; one that throws skips it.
        EngineLoop.Frame();
    }

    static void Show(GameObject go, string path)
    {
        // An inactive object is skipped along with its whole subtree, matching how a path lookup
        // in GameObject.Find skips inactive parts.
        if (!go.activeSelf) return;
        path += go.name;
        Transform t = go.transform;
        string line = path;
        if (go.GetComponent<Text>()) line += " text=\"" + go.GetComponent<Text>().text + "\"";
        if (go.GetComponent<Image>()?.sprite) line += " sprite=" + go.GetComponent<Image>().sprite.name;
        if (go.GetComponent<UISprite>()) line += " sprite=" + go.GetComponent<UISprite>().spriteName;
        if (go.GetComponent<Slider>()) line += " value=" + go.GetComponent<Slider>().value.ToString("F2");
        if (go.GetComponent<Button>()) line += go.GetComponent<Button>().enabled ? " button" : " button(disabled)";
        if (go.GetComponent<AudioSource>()?.isPlaying == true) line += " playing " + go.GetComponent<AudioSource>().clip.name;
        // Transform values are printed only when they differ from their defaults.
        if (!t.localPosition.Equals(Vector3.zero)) line += " position=" + t.localPosition;
        if (!t.localScale.Equals(Vector3.one)) line += " scale=" + t.localScale;
        if (!t.localEulerAngles.Equals(Vector3.zero)) line += " rotation=" + t.localEulerAngles;
        Console.WriteLine(line);
        // Children get the parent's path plus a slash, as in Menu/LangButton/Label, which is the
        // path form that tap and type accept.
        foreach (Transform child in t) Show(child.gameObject, path + "/");
    }

    static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
    {
        var child = new GameObject(name);
        // worldPositionStays false keeps the coordinates local, so x and y below are offsets from
        // the parent.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0f);
        return child;
    }

    static Button Tap(GameObject go, UnityAction action)
    {
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    static Sprite Art(string name)
    {
        // A 1 by 1 texture carrying the given name is used whole for a sprite pivoted at its
        // centre.
        var texture = new Texture2D(1, 1);
        texture.name = name;
        return Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}
