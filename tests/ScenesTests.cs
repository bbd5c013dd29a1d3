using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScenesTests : EngineTest
{
    [Fact]
    public void LoadingSceneShowsHintFillsBarWaitsForAdsThenMerges()
    {
        var bg = new GameObject("BG").AddComponent<Image>();
        var hint = new GameObject("Hint").AddComponent<Text>();
        var bar = new GameObject("Bar").AddComponent<Image>();
        new GameObject("Requests").AddComponent<CascadeInternetRequests>();
        var go = Scene.Inactive("LoadingScene");
        var loading = go.AddComponent<LoadingSceneManager>().With("loadingSliderImage", bar).With("hintText", hint).With("bgImage", bg)
            .With("loadingSceneHolder", go).With("hintsDB", ScriptableObject.CreateInstance<HintsDB>().With("hints", new[] { "Brake late" }));
        // Either flag alone holds back the merge into the game scenes.
        loading.IsCustomAdShowing = loading.IsEulaShowing = true;
        go.SetActive(true);
        Host.Seconds(1.5f);
        Assert.NotNull(bg.sprite);
        Assert.Equal("Brake late", hint.text);
        // After 1.5 s the bar is expected between 0.45 and 0.5.
        Assert.InRange(bar.fillAmount, 0.45f, 0.5f);
        Host.Seconds(3);
        Assert.DoesNotContain("LoginToRankingInstant", Log);
        Assert.False(SceneManager.GetSceneByName("GameScene").isLoaded);
        loading.IsCustomAdShowing = false;
        Host.Seconds(1);
        // Clearing only the ad flag must keep the loading scene alive.
        Assert.True(go != null);
        loading.IsEulaShowing = false;
        Host.Seconds(1);
        Assert.Single(Regex.Matches(Log, "LoginToRankingInstant"));
        Assert.True(SceneManager.GetSceneByName("GameScene").isLoaded && SceneManager.GetSceneByName("StartGameScene").isLoaded);
        // The bar belongs to GameScene after the merge.
        Assert.Equal("GameScene", bar.gameObject.scene.name);
        // The object is destroyed, so Unity's overloaded == reports it as null.
        Assert.True(go == null);
        Assert.Null(bg.sprite);
    }

    [Fact]
    public void LevelCompleteMarksLevelAndMovesToNextOrHidesButtonAtLastLevel()
    {
        // Two levels, so finishing level 2 is the last level and hides the next button.
        Levels(100, 200);
        GameplayManager.CurrentLevel = 1;
        OffersSceneManager.wasChoosedRetry = false;
        var button = new GameObject("Next");
        var complete = Open<LevelCompleteSceneManager>().With("nextLevelButton", button);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1Completed"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2Unlocked"));
        AssertLeaves("Scenes/LevelCompleteScene", complete.OnNextLevelButtonClick);
        Assert.Equal(2, GameplayManager.CurrentLevel);
        Assert.True(OffersSceneManager.wasChoosedRetry && button.activeSelf);
        OffersSceneManager.wasChoosedRetry = false;
        AssertLeaves("Scenes/LevelCompleteScene", complete.OnNextLevelButtonClick);
        Assert.Equal(2, GameplayManager.CurrentLevel);
        Assert.False(OffersSceneManager.wasChoosedRetry || button.activeSelf);
    }

    [Fact]
    public void LevelFailedAndContinueStoreClampedProgressAndRetryLeaves()
    {
        Levels(100, 200);
        GameplayManager.CurrentLevel = 2;
        Singleton<ScoreCounter>.Instance.CurrentScore = 50;
        var resume = Open<LevelContinueSceneManager>();
        // A score of 50 against level 2's length of 200 is stored as 0.25.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Level2Progress"));
        OffersSceneManager.wasChoosedRetry = false;
        AssertLeaves("Scenes/ContinueScene", resume.OnRetryButtonClick);
        Assert.True(OffersSceneManager.wasChoosedRetry);

        // A score of 500 against a length of 200 would be 2.5, and is clamped to 1.
        Singleton<ScoreCounter>.Instance.CurrentScore = 500;
        var failed = Open<LevelFailedSceneManager>();
        Assert.Equal(1f, PlayerPrefs.GetFloat("Level2Progress"));
        OffersSceneManager.wasChoosedRetry = false;
        AssertLeaves("Scenes/ResultScene", failed.OnRetryButtonClick);
        Assert.True(OffersSceneManager.wasChoosedRetry);
    }

    [Fact]
    public void PlayFabStoresListsAndSavesQueuedImagesOneAtATime()
    {
        // "/../../Out" resolves the image request outside images/, so it must not be saved.
        // "Missing" gets a 404.
        using var server = Serve(("games.json", "[" + Game("A", 1, true) + "," + Game("/../../Out", 1, false) + "," + Game("Missing", 1, false) + "]"),
            ("NotificationConfig.json", "{\"hour\":9}"), ("images/FullScreenA.jpg", "full"), ("images/IconA.jpg", "icon"), ("Out.jpg", "out"));
        var manager = StartPlayFab();
        Until(() => File.Exists(Path.Combine(Dir, "FullScreenA.jpg")));
        // The icon is not yet written when the first image lands, which shows downloads run one at
        // a time.
        Assert.False(File.Exists(Path.Combine(Dir, "IconA.jpg")));
        Until(() => Log.Contains("CustomAds"));
        Assert.Equal(new[] { "games.json", "NotificationConfig.json", "images/FullScreenA.jpg", "images/IconA.jpg", "Out.jpg", "images/FullScreenMissing.jpg" }, requests);
        Assert.Contains("Invalid image file name", Log);
        Assert.False(File.Exists(Path.Combine(Dir, "..", "Out.jpg")) || File.Exists(Path.Combine(Dir, "FullScreenMissing.jpg")));
        Assert.Contains("CustomAds: button ads from IconA.jpg", Log);
        Assert.Equal("{\"hour\":9}", manager.notificationJSONString);
    }

    [Fact]
    public void PlayFabDownloadsChangedVersionsOnlyAndTellsAllSaved()
    {
        // Against the stored list, only the changed A and the new E should download. The unchanged
        // B is skipped and the dropped C is not requested.
        PlayerPrefs.SetString("CROSSPROMO_GAMES_INFO_JSON_STRING", "[" + Game("A", 1, true) + "," + Game("B", 1, true) + "," + Game("C", 1, true) + "]");
        using var server = Serve(("games.json", "[" + Game("A", 2, true) + "," + Game("B", 1, true) + "," + Game("E", 1, true) + "]"),
            ("images/FullScreenA.jpg", "a"), ("images/IconA.jpg", "i"), ("images/FullScreenE.jpg", "e"), ("images/IconE.jpg", "j"));
        var manager = StartPlayFab();
        Until(() => File.Exists(Path.Combine(Dir, "FullScreenA.jpg")));
        Assert.False(manager.IsAllDownload());
        Until(() => Log.Contains("CustomAds"));
        Assert.True(manager.IsAllDownload());
        Assert.Equal(new[] { "games.json", "NotificationConfig.json", "images/FullScreenA.jpg", "images/IconA.jpg", "images/FullScreenE.jpg", "images/IconE.jpg" }, requests);
    }

    [Fact]
    public void PlayFabBadJsonClearsBothListsSoNextRunDownloadsAll()
    {
        // Unparseable JSON must clear both the new and the stored list, so the next run downloads
        // A again although its version is unchanged.
        PlayerPrefs.SetString("CROSSPROMO_GAMES_INFO_JSON_STRING", "[" + Game("A", 1, false) + "]");
        using (Serve(("games.json", "[{")))
        {
            StartPlayFab();
            Until(() => Log.Contains("on json parsing"));
        }
        Assert.Equal("", PlayerPrefs.GetString("NEW_CROSSPROMO_GAMES_INFO_JSON_STRING", "-"));
        Assert.Equal("", PlayerPrefs.GetString("CROSSPROMO_GAMES_INFO_JSON_STRING", "-"));
        // Saved before the reset so the next run starts from the cleared lists.
        PlayerPrefs.Save();
        Host.Reset();
        using var server = Serve(("games.json", "[" + Game("A", 1, false) + "]"), ("images/FullScreenA.jpg", "a"));
        StartPlayFab();
        Until(() => Log.Contains("CustomAds"));
        Assert.True(File.Exists(Path.Combine(Dir, "FullScreenA.jpg")));
    }

    [Fact]
    public void AwakePrefsResetDeletesPrefsAndDataFileInsideDataFolder()
    {
        PlayerPrefs.SetInt("Cash", 5);
        File.WriteAllText(Path.Combine(Dir, "dataStuff.myData"), "x");
        // AddComponent on an active object runs Awake at once, so the reset happens inside this
        // call.
        new GameObject().AddComponent<AwakePrefsReset>();
        Assert.False(PlayerPrefs.HasKey("Cash") || File.Exists(Path.Combine(Dir, "dataStuff.myData")));
    }

    static void Levels(params int[] lengths)
    {
        var go = Scene.Inactive();
        go.AddComponent<PrefabReferences>().LevelModeController = go.AddComponent<LevelModeController>().With("levelLengths", lengths);
        go.SetActive(true);
    }

    static T Open<T>() where T : Component
    {
        var go = Scene.Inactive();
        T result = go.AddComponent<T>();
        go.SetActive(true);
        Host.Frame();
        return result;
    }

    /// <summary>Loads the scene, runs the click and checks the scene is unloaded.</summary>
    static void AssertLeaves(string path, Action click)
    {
        SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);
        // Ten frames give the additive load and unload time to finish.
        Host.Frames(10);
        string name = Path.GetFileName(path);
        Assert.True(SceneManager.GetSceneByName(name).isLoaded);
        click();
        Host.Frames(10);
        Assert.False(SceneManager.GetSceneByName(name).isLoaded);
    }

    static string Game(string name, int version, bool icon)
    {
        return "{\"GameName\":\"" + name + "\",\"GameID\":\"id\",\"Probability\":0.5,\"Version\":" + version + ",\"HaveIcon\":" + (icon ? "true" : "false") + "}";
    }

    PlayFabManager StartPlayFab()
    {
        var go = Scene.Inactive();
        go.AddComponent<CustomAdsManager>();
        var manager = go.AddComponent<PlayFabManager>().With("Key", "games.json");
        go.SetActive(true);
        return manager;
    }

    static void Until(Func<bool> done)
    {
        // Up to 3000 frames with a 1 ms sleep, so at least about 3 s before the final assert.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Host.Frame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    readonly List<string> requests = new List<string>();

    /// <summary>Serves the files as the folder DC + Android of CrossPromoLink, on a free port of 127.0.0.1.</summary>
    IDisposable Serve(params (string path, string text)[] files)
    {
        // A fresh folder per call keeps servers from sharing files. "DCAndroid" matches the prefix
        // stripped from each request path.
        string root = Path.Combine(Dir, "site", Guid.NewGuid().ToString("N"), "DCAndroid") + "/";
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(root + file.path));
            File.WriteAllText(root + file.path, file.text);
        }
        // Binding port 0 gets a free port, which is released for HttpListener to take.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Points CrossPromoLink at this server so the managers fetch from it.
        Remote("{\"CrossPromoLink\":\"http://127.0.0.1:" + port + "/\"}");
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                // The handler runs on a pool thread, so each request is recorded under the lock.
                HttpListenerContext context = await listener.GetContextAsync();
                string name = context.Request.Url.AbsolutePath.Substring("/DCAndroid/".Length);
                lock (requests)
                    requests.Add(name);
                if (File.Exists(root + name))
                    context.Response.OutputStream.Write(File.ReadAllBytes(root + name));
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
        // Disposing the listener stops it and ends the serving loop.
        return listener;
    }
}
