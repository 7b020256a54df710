using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The example's LoadingScene, built once: the engine world is one per process.</summary>
static class World
{
    /// <summary>
    /// This runs once, on the first use of World. The working directory moves to a fresh temp
    /// folder first, so PlayerPrefs, which reads and writes playerprefs.json by relative path,
    /// finds no saved file and writes nowhere else.
    /// </summary>
    static World()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("world").FullName);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public static void Run(float seconds)
    {
        // Seconds are rounded to the nearest whole number of frames, so a time under half a frame
        // runs none. Time moves only by frames, so results do not depend on the real clock.
        for (int i = (int)Math.Round(seconds / Engine.FRAME); i > 0; i--) Engine.Frame();
    }

    /// <summary>Runs frames until done, for at most five seconds of real time.</summary>
    public static bool Until(Func<bool> done)
    {
        // Frames alone don't finish an HTTP request, because HttpClient works in real time, so
        // each frame is followed by a 10 ms sleep. The 500 rounds bound the wait, and done is
        // asked once more at the end so that a request finishing in the last round still counts.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        return done();
    }

    /// <summary>
    /// Calls onClick straight away, with no hit test; the 1 asks Engine.Find for the first match,
    /// as GameObject.Find does.
    /// </summary>
    public static void Press(string name) => Engine.Find(name, 1).GetComponent<Button>().onClick.Invoke();
}

/// <summary>A small HTTP server on 127.0.0.1 that records each request; paths under /ok answer 200, the rest 404.</summary>
sealed class Server : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly List<string> requests = new List<string>();
    public readonly string url;

    public Server()
    {
        // Port 0 lets the system pick a free loopback port. The probe exists only to learn that
        // number and is stopped so HttpListener can take the port as its prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        // The thread is a background thread, so a server that is never disposed cannot keep the
        // test process alive.
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Each entry is the method, the raw path with its query, and the body, joined by
                // single spaces, so a GET without a body ends in a space.
                lock (requests) requests.Add(context.Request.HttpMethod + " " + context.Request.RawUrl + " " + body);
                // Only the path prefix decides the answer. Any path starting with /ok gets 200 and
                // the rest get 404, which WWW reports as the error "404 Not Found".
                context.Response.StatusCode = context.Request.RawUrl.StartsWith("/ok") ? 200 : 404;
                context.Response.Close();
            }
        }
        catch (HttpListenerException) { }
        catch (ObjectDisposedException) { }
    }

    /// <summary>
    /// Closing the listener makes the waiting GetContext throw, and the catches in Serve absorb
    /// that, ending the thread. Later requests to the port then fail to connect.
    /// </summary>
    public void Dispose() => listener.Close();
}

public class CallerTests
{
    [Fact]
    public void PopupsReachTheirCallbacksAndGoBackToThePool()
    {
        // One frame first, which also makes sure World's static constructor has loaded the scene
        // before the pools are built.
        World.Run(0.02f);
        BasicPopupScript.InitPool();
        BasicPopupScript popup = BasicPopupScript.GetInstance();
        Assert.False(popup.dontShowButton.activeSelf);
        // The 7 comes back as the argument of the second Show callback when DontShowButton is
        // pressed.
        popup.SetData(7, "Title", null, null, "Subtitle", "Text");
        int dontShow = 0;
        popup.Show(null, type => dontShow = type);
        // 0.3 s lets the opening reach full scale 1 before the text and the button are checked.
        World.Run(0.3f);
        Assert.Equal(1f, popup.transform.localScale.x);
        Assert.Equal("Subtitle", popup.popupSubtitle.text);
        World.Press("DontShowButton");
        Assert.Equal(7, dontShow);
        // The press alone is not checked; after another 0.3 s the popup must be inactive and back
        // in the pool.
        World.Run(0.3f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Contains(popup, BasicPopupScript.pool.Cast<BasicPopupScript>());

        BasicConfirmPopupScript.InitPool();
        var said = new List<string>();
        // Each button gets an instance from the pool and must fire only its own callback, once;
        // the final order in said proves both.
        foreach (string button in new[] { "ConfirmButton", "DeclineButton", "CancelButton" })
        {
            BasicConfirmPopupScript confirm = BasicConfirmPopupScript.GetInstance();
            confirm.Show(() => said.Add("confirm"), () => said.Add("decline"), () => said.Add("cancel"));
            World.Run(0.3f);
            World.Press(button);
            World.Run(0.3f);
            Assert.False(confirm.gameObject.activeSelf);
            Assert.Contains(confirm, BasicConfirmPopupScript.pool.Cast<BasicConfirmPopupScript>());
        }
        Assert.Equal(new[] { "confirm", "decline", "cancel" }, said);

        // popups closed by their buttons are not pooled again by Cleanup
        BasicPopupScript.Cleanup();
        BasicConfirmPopupScript.Cleanup();
        // Two calls in a row returning different objects show that the pool held nothing after
        // Cleanup.
        Assert.NotSame(BasicPopupScript.GetInstance(), BasicPopupScript.GetInstance());
        Assert.NotSame(BasicConfirmPopupScript.GetInstance(), BasicConfirmPopupScript.GetInstance());
        BasicPopupScript.Cleanup();
        BasicConfirmPopupScript.Cleanup();
    }

    [Fact]
    public void ConfirmPopupTakesNoDeclineOrCancelCallback()
    {
        World.Run(0.02f);
        BasicConfirmPopupScript.InitPool();
        foreach (string button in new[] { "DeclineButton", "CancelButton" })
        {
            BasicConfirmPopupScript confirm = BasicConfirmPopupScript.GetInstance();
            // The decline and cancel callbacks are null, and pressing those buttons must still
            // close the popup without throwing. The press comes before any frame has run.
            confirm.Show(() => { }, null, null);
            World.Press(button);
            World.Run(0.3f);
            Assert.False(confirm.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TargetInitStartsAtTheGivenStartPoint()
    {
        World.Run(0.02f);
        Target target = UnityEngine.Object.Instantiate(AssetManager.GetInstance().targetPrefab);
        target.gameObject.SetActive(true);
        // Start point 0 places the target exactly at the given x and y.
        target.Init(0, 30, 40);
        Assert.Equal(new Vector3(30, 40, 0), target.transform.localPosition);
        // Start point 1 keeps y but puts x 120 away from 30; the absolute distance lets either
        // side pass.
        target.Init(1, 30, 40);
        Assert.Equal(40f, target.transform.localPosition.y, 0.001f);
        Assert.Equal(120f, Math.Abs(target.transform.localPosition.x - 30), 0.001f);
    }

    [Fact]
    public void DropdownListsItemsAndSelectsWithItsCallback()
    {
        World.Run(0.02f);
        // The dropdown is built by hand rather than taken from the scene, so every field the
        // script reads is set here.
        var root = new GameObject("Dropdown");
        CustomDropdown dropdown = root.AddComponent<CustomDropdown>();
        dropdown.selectedItemText = new GameObject("Selected").AddComponent<Text>();
        dropdown.dropDownCanvas = new GameObject("List");
        dropdown.paddingX = 5;
        dropdown.paddingY = -10;
        var template = new GameObject("Choice");
        // The template stays inactive, so only its clones show in the list.
        template.SetActive(false);
        ((RectTransform)template.transform).sizeDelta = new Vector2(100, 30);
        dropdown.itemTemplate = template.AddComponent<CustomDropdownItem>();
        dropdown.itemTemplate.dropdownParent = dropdown;
        dropdown.itemTemplate.itemText = new GameObject("Label").AddComponent<Text>();
        dropdown.itemTemplate.itemText.transform.SetParent(template.transform);
        // This is a persistent call: when the template is cloned, UnityEvent.CloneFor rebinds
        // calls whose target was cloned to the copy, so each clone's button reaches its own
        // CustomDropdownItem. A call added with AddListener would not be copied at all.
        template.AddComponent<Button>().onClick.AddPersistentListener(dropdown.itemTemplate.OnItemSelected);
        var picked = new List<int>();
        dropdown.dropdownCallback = id => picked.Add(id);

        // The third argument tells whether an item can be chosen, so 30 is disabled; the first
        // item added becomes the shown selection.
        dropdown.AddItem(10, "Ten", true);
        dropdown.AddItem(20, "Twenty", true);
        dropdown.AddItem(30, "Thirty", false);
        Assert.Equal("Ten", dropdown.selectedItemText.text);
        Assert.False(dropdown.dropDownCanvas.activeSelf);
        dropdown.ToggleDropdown();
        Assert.True(dropdown.dropDownCanvas.activeSelf);
        GameObject third = Engine.Find("Choice(Clone)", 3);
        // -70 fits paddingY plus two 30-high template rows below it: -10 - 2 × 30. The x equals
        // paddingX, 5.
        Assert.Equal(-70f, third.transform.localPosition.y);
        Assert.Equal(5f, third.transform.localPosition.x);
        Assert.Equal("Thirty", third.GetComponent<CustomDropdownItem>().itemText.text);

        // Tapping the second clone reports the id 20, not the position, and closes the list.
        Engine.Find("Choice(Clone)", 2).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { 20 }, picked);
        Assert.Equal("Twenty", dropdown.selectedItemText.text);
        Assert.False(dropdown.dropDownCanvas.activeSelf);
        // the current item and a disabled one are refused, and the list closes all the same
        foreach (int refused in new[] { 2, 3 })
        {
            dropdown.ToggleDropdown();
            Engine.Find("Choice(Clone)", refused).GetComponent<Button>().onClick.Invoke();
            Assert.False(dropdown.dropDownCanvas.activeSelf);
        }
        Assert.Equal(new[] { 20 }, picked);
        // SelectItem takes a zero-based position: 2 is the disabled Thirty, which a tap refused,
        // yet here it is selected and reported.
        dropdown.SelectItem(2);
        Assert.Equal(new[] { 20, 30 }, picked);
        Assert.Equal("Thirty", dropdown.selectedItemText.text);
    }

    [Fact]
    public void GetSendsAQueryAndPostAFormToTheirSuccessCallbacks()
    {
        World.Run(0.02f);
        using var server = new Server();
        GameDataScript gameData = GameDataScript.GetInstance();
        string result = null;
        // "a b&c" must reach the server as a+b%26c, with the space as + and & as %26. The
        // parameters keep the dictionary's order.
        gameData.GET(server.url + "ok", new Dictionary<string, string> { { "q", "a b&c" }, { "n", "1" } }, www => result = "ok", www => result = www.error);
        Assert.True(World.Until(() => result != null));
        Assert.Equal("ok", result);
        result = null;
        // The POST body is form-encoded, so "x y" arrives as name=x+y.
        gameData.POST(server.url + "ok", new Dictionary<string, string> { { "name", "x y" } }, www => result = "ok", www => result = www.error);
        Assert.True(World.Until(() => result != null));
        Assert.Equal("ok", result);
        Assert.Equal(new[] { "GET /ok?q=a+b%26c&n=1 ", "POST /ok name=x+y" }, server.requests);
    }

    [Fact]
    public void HttpHelpersCallTheFailCallbackOnAnErrorStatusOrNoServer()
    {
        World.Run(0.02f);
        GameDataScript gameData = GameDataScript.GetInstance();
        string result = null, url;
        using (var server = new Server())
        {
            url = server.url;
            // A null parameter dictionary is accepted. The 404 from a path outside /ok reaches the
            // fail callback as the status code and reason phrase.
            gameData.POST(url + "missing", null, www => result = "ok", www => result = www.error);
            Assert.True(World.Until(() => result != null));
            Assert.Equal("404 Not Found", result);
        }
        result = null;
        // The server is disposed by now, so nothing listens on the port. The error text comes from
        // an HttpClient exception and can vary, so only the prefix is checked.
        gameData.GET(url + "ok", null, www => result = "ok", www => result = "failed: " + www.error);
        Assert.True(World.Until(() => result != null));
        Assert.StartsWith("failed: ", result);
    }

    [Fact]
    public void SendEmailOpensAMailtoUrlWithEscapedSpaces()
    {
        // OpenURL here writes to the console, so Console.Out is swapped for a StringWriter and
        // restored even if SendEmail throws.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { GameDataScript.SendEmail("team@studio.example", "Hi there", "a&b c"); }
        finally { Console.SetOut(console); }
        Assert.Equal("open URL: mailto:team@studio.example?subject=Hi%20there&body=a%26b%20c", printed.ToString().Trim());
    }

    [Fact]
    public void LocalStorageCheckLoadsDataOrCallsTheFailCallback()
    {
        World.Run(0.02f);
        GameDataScript gameData = GameDataScript.GetInstance();
        int loaded = 0, failed = 0;
        // The answer travels through Application.ExternalCall, WebPage and SendMessage without
        // waiting for a frame, so the counts can be checked at once.
        gameData.CheckLocalStorage(() => loaded++, () => failed++);
        Assert.Equal((1, 0), (loaded, failed));
        Assert.True(GameDataScript.HAS_WEB_GL_LOCAL_STORAGE);
        // text that does not parse is passed over, and the load still reports
        gameData.LoadData("{not json");
        Assert.Equal(2, loaded);
        // WebPage is static and shared by every test in the process, so the flag is set back in
        // finally.
        WebPage.hasLocalStorage = false;
        try { gameData.CheckLocalStorage(() => loaded++, () => failed++); }
        finally { WebPage.hasLocalStorage = true; }
        Assert.Equal((2, 1), (loaded, failed));
        Assert.False(GameDataScript.HAS_WEB_GL_LOCAL_STORAGE);
    }

    [Fact]
    public void FpsDisplayFontFilteringParticleResizingAndBulge()
    {
        // After four seconds of frames, Engine.labels must hold exactly one label: the frame-time
        // text.
        World.Run(4f);
        Assert.Equal(new[] { "20.0 ms (50 fps)" }, Engine.labels);
        // The score font's texture must have been switched from Bilinear, the Texture default, to
        // Point.
        Assert.Equal(FilterMode.Point, Engine.Find("ScoreText", 1).GetComponent<Text>().font.material.mainTexture.filterMode);

        Target target = UnityEngine.Object.Instantiate(AssetManager.GetInstance().targetPrefab);
        target.gameObject.SetActive(true);
        // A negative x on the particles checks that resizing keeps each axis's sign and takes only
        // the size from the target.
        target.particles.transform.localScale = new Vector3(-1, 1, 1);
        target.transform.localScale = new Vector3(2, 2, 2);
        // A single frame is enough for the angel particles to take the target's scale of 2 without
        // any call.
        World.Run(0.02f);
        Assert.Equal(2f, target.angelParticles.transform.localScale.x);
        target.transform.localScale = new Vector3(3, 3, 3);
        // Resize is called directly here: with a scale of 3, the particles become -3, 3 and the
        // angel particles 3.
        target.GetComponent<ParticleResizerParent>().Resize();
        Assert.Equal(-3f, target.particles.transform.localScale.x);
        Assert.Equal(3f, target.particles.transform.localScale.y);
        Assert.Equal(3f, target.angelParticles.transform.localScale.x);

        var box = new GameObject("Box");
        box.AddComponent<Button>();
        BulgeButton bulge = box.AddComponent<BulgeButton>();
        int taps = 0;
        bulge.onButtonTap = () => taps++;
        // The tap callback waits for the bulge. At 0.06 s the scale is between 1.01 and 1.19 and
        // taps is still 0; by 0.12 s the callback has run once, and 0.2 s later the scale is
        // exactly 1 again.
        box.GetComponent<Button>().onClick.Invoke();
        World.Run(0.06f);
        Assert.InRange(box.transform.localScale.x, 1.01f, 1.19f);
        Assert.Equal(0, taps);
        World.Run(0.06f);
        Assert.Equal(1, taps);
        World.Run(0.2f);
        Assert.Equal(1f, box.transform.localScale.x);
    }
}
