/*
 * Plays the game through Host with the same typed commands as the console, then checks the game
 * state, which panels show, the saved PlayerPrefs file and the log. Each test calls Start first:
 * it writes the given prefs text to a new temporary file, sends standard error to a StringWriter
 * so Debug.Log lines can be searched, and builds a Host. Because the engine and PlayerPrefs are
 * static, each new Host wipes the previous scene. Making a second Host on the same file reads back
 * what the first one saved on quit.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameManager.MainStates;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene afresh with its own PlayerPrefs file and plays it with the
/// example's commands, as a player would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The ten screens Expect checks. loadingScreen is not among them, so it may stay shown.
    /// </summary>
    static readonly string[] Panels = { "mainMenu", "carSelect", "mapSelect", "gameHUD", "levels", "pause", "gameOver", "levelComplete", "howToPlay", "quit" };
    string prefs;
    StringWriter log;
    Host host;

    /// <summary>
    /// An empty prefs text leaves the file empty, so every GetInt returns its default.
    /// </summary>
    void Start(string savedPrefs = "")
    {
        prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, savedPrefs);
        log = new StringWriter();
        Console.SetError(log);
        host = new Host(prefs);
    }

    /// <summary>
    /// Runs the commands in order and returns only the last one's output.
    /// </summary>
    string Do(params string[] commands)
    {
        string shown = "";
        foreach (string c in commands)
            shown = host.Do(c);
        return shown;
    }

    /// <summary>
    /// Goes from menu through car and map select into a race, then runs 210 frames (4.2 s) to get
    /// past the countdown, after which the race button shows.
    /// </summary>
    void Race()
    {
        Do("click GUIManager.OnPlay", "click GUIManager.OnCarNext", "click GUIManager.StartLevel", "run 4.2");
    }

    static bool Shown(string name)
    {
        return PlayerLoop.Objects.Any(o => o.name == name && o.activeInHierarchy);
    }

    static void Expect(GameManager.MainStates state, string panel)
    {
        Assert.Equal(state, GameManager.Instance.mainstate);
        // Passes only when exactly the named panel is active, so a second visible panel fails as
        // well as a missing one.
        Assert.Equal(new[] { panel }, Panels.Where(Shown));
    }

    /// <summary>
    /// Find returns the newest CarMain, so after a new Host this is the new scene's copy.
    /// </summary>
    static CarMain Controls { get { return (CarMain)PlayerLoop.Find("CarMain"); } }
    /// <summary>
    /// May be null or destroyed; the tests use its bool conversion to check that.
    /// </summary>
    static GameObject Car { get { return mapCarManager.instance.currCar; } }
    static CarVisuals Drifts { get { return Car.GetComponent<CarVisuals>(); } }

    /// <summary>
    /// Escape steps back one screen: from the main menu it opens the quit panel, and from there it
    /// returns. In a race it pauses at time scale 0 and resumes at 1.
    /// </summary>
    [Fact]
    public void ScreenFlowShowsOnePanelAndEscapeGoesBackOneScreen()
    {
        Start();
        Expect(MENU, "mainMenu");
        Do("click GUIManager.OnPlay");
        Expect(CARSELECT, "carSelect");
        Do("click GUIManager.OnCarNext");
        Expect(MAP, "mapSelect");
        Do("key Escape");
        Expect(CARSELECT, "carSelect");
        Do("key Escape");
        Expect(MENU, "mainMenu");
        Do("key Escape");
        Expect(QUIT, "quit");
        Do("key Escape");
        Expect(MENU, "mainMenu");
        Do("click GUIManager.OnQuit");
        Expect(QUIT, "quit");
        Do("key Escape", "click GUIManager.OnHowToPlay");
        Expect(HOWTOPLAY, "howToPlay");
        Do("key Escape");
        Expect(MENU, "mainMenu");
        Race();
        Expect(GAME, "gameHUD");
        Do("key Escape");
        Expect(PAUSE, "pause");
        Assert.Equal(0, Time.timeScale);
        Do("key Escape");
        Expect(GAME, "gameHUD");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SteeringModeIsSavedAndAppliedNowAndAtTheNextStart()
    {
        Start();
        // quit writes the prefs file, so the new Host below starts with the tilt choice saved.
        Do("click GUIManager.onTilt", "quit");
        host = new Host(prefs);
        Assert.True(Controls.tiltControls);
        Assert.True(Shown("onTiltImage"));
        Race();
        Assert.True(Shown("race") && Shown("brake") && Shown("slowMotion") && Shown("resetCar"));
        Assert.False(Shown("left") || Shown("right"));
        Do("tilt 0.5", "click CarMain.onRace true", "run 2");
        // At tilt 0.5 the car turns 2 degrees per second for each metre per second of speed, so
        // two seconds of accelerating passes 10 degrees.
        Assert.True(Car.transform.eulerAngles.y > 10);
        Do("click GUIManager.onButton");
        // The default of 1 makes the 0 prove that button mode was written, not just left unset.
        Assert.Equal(0, PlayerPrefs.GetInt("gameControls", 1));
        Assert.False(Controls.tiltControls);
        Assert.True(Shown("left") && Shown("right"));
    }

    /// <summary>
    /// With 2500 coins, previous from car 0 wraps to car 4, and two nexts wrap back through 0 to
    /// car 1. An unlock at exactly the price fails. The notice is still up after 2.9 s more and
    /// gone after 3.1 s.
    /// </summary>
    [Fact]
    public void CarSelectWrapsAndShowsPriceOrNextAndTooFewCoinsForThreeSeconds()
    {
        Start("totalCoins=2500");
        Do("run 3", "click GUIManager.OnPlay");
        Assert.True(Shown("showCase0") && Shown("nextButton") && !Shown("unlockButton"));
        Do("click mapCarManager.previousCar");
        Assert.Equal(4, mapCarManager.instance.carNo);
        // The price is shown with a thousands separator.
        Assert.Equal("25,000", mapCarManager.instance.price.text);
        Do("click mapCarManager.nextCar", "click mapCarManager.nextCar");
        Assert.True(Shown("showCase1") && Shown("unlockButton") && !Shown("nextButton"));
        Assert.Equal("2,500", mapCarManager.instance.price.text);
        Do("click mapCarManager.UnlockCar");
        Assert.Equal(0, mapCarManager.instance.carsLocked[1]);
        Assert.True(Shown("notEnoghCoins"));
        Do("run 2.9");
        Assert.True(Shown("notEnoghCoins"));
        Do("run 0.2");
        Assert.False(Shown("notEnoghCoins"));
    }

    /// <summary>
    /// Prices rise by 7500 per car. Exactly the price is not enough, and one coin more is. The
    /// remaining single coin is expected in the file at once, without a quit.
    /// </summary>
    [Theory]
    [InlineData(1, 2500)]
    [InlineData(2, 10000)]
    [InlineData(3, 17500)]
    [InlineData(4, 25000)]
    public void UnlockCarNeedsMoreCoinsThanThePriceAndSavesIt(int car, int price)
    {
        Start("totalCoins=" + price);
        Do("click GUIManager.OnPlay");
        for (int i = 0; i < car; i++)
            Do("click mapCarManager.nextCar");
        Do("click mapCarManager.UnlockCar");
        Assert.Equal(0, mapCarManager.instance.carsLocked[car]);
        ScoreManager.Instance.totalCoins = price + 1;
        Do("click mapCarManager.UnlockCar");
        Assert.True(Shown("nextButton"));
        Assert.Contains("carsLock" + car + "=1", File.ReadAllLines(prefs));
        Assert.Contains("totalCoins=1", File.ReadAllLines(prefs));
    }

    /// <summary>
    /// A test drive needs more than 50 coins and takes 50, so 51 leaves 1. It is still running at
    /// 33.5 s and over by 34.5 s. It then ends back at car select with the car destroyed, no game
    /// over, no ad and no saved score.
    /// </summary>
    [Fact]
    public void TestDriveCostsFiftyOfMoreThanFiftyAndLastsAQuarterLapUnscored()
    {
        Start("totalCoins=50");
        Do("click GUIManager.OnPlay", "click mapCarManager.TestDrive");
        Expect(CARSELECT, "carSelect");
        Assert.True(Shown("notEnoghCoins"));
        ScoreManager.Instance.totalCoins = 51;
        Do("click mapCarManager.TestDrive");
        Expect(GAME, "gameHUD");
        Assert.Equal(1, PlayerPrefs.GetInt("totalCoins"));
        Assert.True(Shown("mapTestDrive") && Car);
        Do("run 33.5");
        Assert.Equal(GAME, GameManager.Instance.mainstate);
        Do("run 1");
        Expect(CARSELECT, "carSelect");
        Assert.False(Car);
        Assert.False(GUIManager.Instance.gameOverFlag);
        Do("run 1");
        Assert.DoesNotContain("game over ad", log.ToString());
        // -1 can only come back if the key was never written.
        Assert.Equal(-1, PlayerPrefs.GetInt("totalScoreAllTime", -1));
    }

    /// <summary>
    /// map1 is shown first, and the first next switches to map2. The test expects mapvalue 1 after
    /// a second next, and previous then shows map2 again.
    /// </summary>
    [Fact]
    public void MapSelectSwitchesBetweenTheTwoMaps()
    {
        Start();
        Do("click GUIManager.OnPlay", "click GUIManager.OnCarNext");
        Assert.True(Shown("map1") && !Shown("map2"));
        // No handler may have thrown while the map screen opened.
        Assert.DoesNotContain("Exception", log.ToString());
        Do("click mapCarManager.mapSelectNext");
        Assert.True(Shown("map2") && !Shown("map1"));
        Do("click mapCarManager.mapSelectNext");
        Assert.Equal(1, mapCarManager.instance.mapvalue);
        Do("click mapCarManager.mapSelectPrevious");
        Assert.True(Shown("map2") && !Shown("map1"));
        Do("click mapCarManager.mapSelectPrevious");
        Assert.True(Shown("map1") && !Shown("map2"));
    }

    /// <summary>
    /// StartLevel clones car0, points the camera at it and plays the start sound. The countdown
    /// reads 4, then 3 after one second and GO after three. The race button appears between 3 and
    /// 4.1 s. The 120-second timer then runs out one second after the further 119 s.
    /// </summary>
    [Fact]
    public void RaceBuildsTheCarCountsDownThenTheLapTimerEndsIt()
    {
        Start();
        Do("click GUIManager.OnPlay", "click GUIManager.OnCarNext", "click GUIManager.StartLevel");
        Assert.Equal("car0(Clone)", Car.name);
        Assert.Same(Car.transform, ((CamSmoothFollow)PlayerLoop.Find("CamSmoothFollow")).target);
        Assert.Contains("AudioSource plays raceStartSound", log.ToString());
        Assert.Equal("4", GUIManager.Instance.timmerGo.text);
        Do("run 1");
        Assert.Equal("3", GUIManager.Instance.timmerGo.text);
        Do("run 2");
        Assert.Equal("GO", GUIManager.Instance.timmerGo.text);
        Assert.False(Shown("race"));
        Do("run 1.1");
        Assert.True(Shown("race"));
        Assert.Equal("01:59", GUIManager.Instance.timmer.text);
        Do("run 119");
        Assert.Equal(GAME, GameManager.Instance.mainstate);
        Do("run 1");
        Expect(GAMEOVER, "gameOver");
    }

    /// <summary>
    /// Restarts the scene for each call, and everything is stepped in fixed frames. So two calls
    /// differ only in whether the car stays inside the closeCorner zone while it accelerates for 3
    /// s and then steers right for 0.5 s.
    /// </summary>
    float Slide(bool closeCorner)
    {
        Start();
        Race();
        Do("enter closeCorner");
        if (!closeCorner)
            Do("exit closeCorner");
        Do("click CarMain.onRace true", "run 3", "click CarMain.onRight true", "run 0.5");
        // Returns the drift still in progress, before it is banked.
        return Drifts.drift;
    }

    /// <summary>
    /// Doubling a float is exact, so the close-corner slide scores exactly twice, term by term. The
    /// test expects hitting the ground not to cost the drift and hitting the wall to lose it.
    /// Releasing right ends the slide and banks it, so a single drift makes bestDrift the total's
    /// whole part.
    /// </summary>
    [Fact]
    public void DrivingSlidesScoreDriftsThatACrashLoses()
    {
        float drift = Slide(false);
        Assert.True(Car.transform.position.z > 20);
        Assert.True(drift > 0);
        Assert.Equal(2 * drift, Slide(true));
        float before = Drifts.drift;
        Do("hit ground");
        Assert.True(Drifts.drift > before);
        Do("hit wall");
        Assert.True(Drifts.drift < before / 10);
        Assert.Equal(0, Drifts.Totalscore);
        Do("run 0.5", "click CarMain.onRight false", "run 2");
        Assert.True(Drifts.Totalscore > 0);
        Assert.Equal((int)Drifts.Totalscore, Drifts.bestDrift);
        // Each braking frame keeps 0.96 of the speed before drag, and 150 frames leave about 0.2%
        // of it, well under 1 m/s.
        Do("click CarMain.onRace false", "click CarMain.onBrake true", "run 3");
        Assert.True(Car.GetComponent<Rigidbody>().velocity.magnitude < 1);
    }

    [Fact]
    public void GameOverScoresTheDriftsOnceSavesThemAndAsksForTheAdHalfASecondLater()
    {
        Start();
        Race();
        Do("click CarMain.onRace true", "run 3", "click CarMain.onRight true", "run 3", "click CarMain.onRight false");
        // Steps frame by frame so the checks see the first frame of game over.
        while (GameManager.Instance.mainstate == GAME)
            Do("run 0.02");
        ScoreManager score = ScoreManager.Instance;
        int drift = (int)Drifts.Totalscore;
        Assert.True(drift > 0);
        Assert.Equal(drift, score.totalDrift);
        Assert.Equal(120, score.timeTaken);
        // Integer division throughout: for example, a drift of 6000 over 120 s scores 500, which
        // gives 10 coins.
        Assert.Equal(drift * 10 / 120, score.totalScore);
        Assert.Equal(score.totalScore / 50, score.totalCoins);
        Assert.Equal(0, Car.GetComponent<Rigidbody>().velocity.magnitude);
        Assert.Contains("totalDriftAllTime=" + drift, File.ReadAllLines(prefs));
        // The ad must not be asked for at 0.4 s but must be by 0.6 s, after which time stands
        // still.
        Do("run 0.4");
        Assert.DoesNotContain("game over ad", log.ToString());
        Do("run 0.2");
        Assert.Contains("game over ad", log.ToString());
        Assert.Equal(0, Time.timeScale);
        Do("run 1");
        // Coins are unchanged a second later, so scoring happens once.
        Assert.Equal(score.totalScore / 50, score.totalCoins);
    }

    /// <summary>
    /// A total equal to a threshold still gets the lower rank, spelled as the game shows it.
    /// </summary>
    [Theory]
    [InlineData(25000, "Amature")]
    [InlineData(50000, "Semi Pro")]
    [InlineData(100000, "Pro")]
    [InlineData(100001, "Drift King")]
    public void RankIsByTheRacesDriftTotalOverStrictThresholds(int totalDrift, string rank)
    {
        Start();
        ScoreManager.Instance.totalDrift = totalDrift;
        ScoreManager.Instance.timeTaken = 100;
        ScoreManager.Instance.UpdateScore();
        Assert.Equal(rank, ScoreManager.Instance.Rank.text);
    }

    /// <summary>
    /// The first race sets the best time with nothing saved, and later races keep the lowest, so
    /// 80, 100, 60 leaves 60.
    /// </summary>
    [Fact]
    public void BestTimeIsTheLowestAndTheFirstRaceSetsIt()
    {
        Start();
        ScoreManager score = ScoreManager.Instance;
        foreach (int taken in new[] { 80, 100, 60 })
        {
            score.timeTaken = taken;
            score.UpdateScore();
        }
        Assert.Equal(60, PlayerPrefs.GetInt("timeTakenAllTime"));
    }

    /// <summary>
    /// Minutes and seconds both have two digits, for example 605 becomes 10:05.
    /// </summary>
    [Theory]
    [InlineData(5, "00:05")]
    [InlineData(74, "01:14")]
    [InlineData(605, "10:05")]
    [InlineData(659, "10:59")]
    public void TimeStringPadsMinutesAndSeconds(int seconds, string shown)
    {
        Start();
        Assert.Equal(shown, ScoreManager.Instance.GetTimeString(seconds));
    }

    /// <summary>
    /// The test expects the time taken to be the 10 s run after Race.
    /// </summary>
    [Fact]
    public void FinishLineEndsTheRace()
    {
        Start();
        Race();
        Do("run 10", "enter finishLine");
        Expect(GAMEOVER, "gameOver");
        Assert.Equal(10, ScoreManager.Instance.timeTaken);
    }

    /// <summary>
    /// Slow motion sets the time scale to 0.75 and toggles back to 1. Left on, the meter is nearly
    /// empty after 13 s and switches back within 0.5 s. It then refills at about 0.1 of its length,
    /// one second of slow motion, per 10 s.
    /// </summary>
    [Fact]
    public void SlowMotionTogglesAndItsMeterDrainsThenRefillsSlowly()
    {
        Start();
        Race();
        Do("click GUIManager.slowMotionMethod");
        Assert.Equal(0.75f, Time.timeScale);
        Do("click GUIManager.slowMotionMethod");
        Assert.Equal(1, Time.timeScale);
        Do("click GUIManager.slowMotionMethod", "run 13");
        Assert.Equal(0.75f, Time.timeScale);
        Assert.InRange(GUIManager.Instance.timeSlider.fillAmount, 0.001f, 0.05f);
        Do("run 0.5");
        Assert.Equal(1, Time.timeScale);
        Do("run 10");
        Assert.InRange(GUIManager.Instance.timeSlider.fillAmount, 0.09f, 0.11f);
        Assert.InRange(GUIManager.Instance.slowmotiontime, 0.9f, 1.1f);
    }

    [Fact]
    public void PauseResumeRestartWithTheSavedCarAndBackToTheMenu()
    {
        // The saved carsLock2=1 makes car 2 selectable without buying it.
        Start("carsLock2=1\ntotalCoins=100");
        // Previous from the first map selects map 2.
        Do("click GUIManager.OnPlay", "click mapCarManager.nextCar", "click mapCarManager.nextCar", "click GUIManager.OnCarNext", "click mapCarManager.mapSelectPrevious", "click GUIManager.StartLevel", "run 5");
        Do("click GUIManager.OnPause");
        Expect(PAUSE, "pause");
        Assert.True(Shown("restartButtonPause"));
        Assert.Contains("pause menu ad", log.ToString());
        float timeLeft = GUIManager.Instance.totalTime;
        Do("run 1");
        // At time scale 0 the race clock does not move while paused.
        Assert.Equal(timeLeft, GUIManager.Instance.totalTime);
        Do("click GUIManager.OnResume", "run 1");
        Expect(GAME, "gameHUD");
        Assert.True(GUIManager.Instance.totalTime < timeLeft);
        // Restart reloads the scene at the end of its frame, hence the short run. The test expects
        // the same car and map to come back.
        Do("click GUIManager.OnPause", "click GUIManager.OnRestart", "run 0.1");
        Expect(GAME, "gameHUD");
        Assert.Equal("car2(Clone)", Car.name);
        Assert.Equal(2, mapCarManager.instance.mapvalue);
        Assert.True(GUIManager.Instance.GO123);
        Do("click GUIManager.OnGotoMenu", "run 0.1");
        Expect(MENU, "mainMenu");
        Do("click GUIManager.OnPlay", "click GUIManager.OnCarNext", "click GUIManager.StartLevel", "click GUIManager.OnPause", "click GUIManager.OnRestart", "run 0.1");
        // A fresh race from the menu uses map 1 again after a restart.
        Assert.Equal(1, mapCarManager.instance.mapvalue);
        // A test drive's pause menu has no restart button.
        Do("click GUIManager.OnGotoMenu", "run 0.1", "click GUIManager.OnPlay", "click mapCarManager.TestDrive", "click GUIManager.OnPause");
        Assert.False(Shown("restartButtonPause"));
    }

    /// <summary>
    /// These only log: two opened pages and one share sheet entry.
    /// </summary>
    [Fact]
    public void RateMoreAppsAndShareOpenTheirPages()
    {
        Start();
        Do("click GUIManager.Rate", "click GUIManager.OnMoreApps", "click GUIManager.OnShare");
        Assert.Contains("OpenURL market://details?id=", log.ToString());
        Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=", log.ToString());
        Assert.Contains("Share sheet: ", log.ToString());
    }

    /// <summary>
    /// The quit panel either returns to the menu or ends the game, and ending it sets HasQuit.
    /// </summary>
    [Fact]
    public void QuitPanelExitsTheGameOrGoesBack()
    {
        Start();
        Do("click GUIManager.OnQuit", "click GUIManager.QuittoMenu");
        Expect(MENU, "mainMenu");
        Do("click GUIManager.OnQuit", "click GUIManager.exit");
        Assert.True(PlayerLoop.HasQuit);
    }

    /// <summary>
    /// The first enter gives the cone a Rigidbody and makes its collider solid. A second enter then
    /// fails, since Touch needs a trigger.
    /// </summary>
    [Fact]
    public void TrackPropGetsARigidbodyOnceAndStopsBeingATrigger()
    {
        Start();
        Race();
        GameObject cone = PlayerLoop.Objects.Single(o => o.name == "cone");
        Assert.StartsWith("GAME", Do("enter cone"));
        Assert.True(cone.rigidbody);
        Assert.False(cone.GetComponent<Collider>().isTrigger);
        Assert.StartsWith("error", Do("enter cone"));
    }

    [Fact]
    public void ProgressIsReadBackAtTheNextStart()
    {
        // 2600 coins buys car 1 (price 2500) with 100 left. The race then slides by tilt and ends
        // at the finish line, and quit saves it all.
        Start("totalCoins=2600");
        Do("click GUIManager.onTilt", "click GUIManager.OnPlay", "click mapCarManager.nextCar", "click mapCarManager.UnlockCar");
        Race();
        Do("click CarMain.onRace true", "run 3", "tilt 1", "run 0.8", "tilt 0", "enter finishLine", "quit");
        int coins = ScoreManager.Instance.totalCoins, best = ScoreManager.Instance.totalDriftAllTime;
        Assert.True(best > 0);
        // The new Host must read back the coins, the best drift, the tilt choice and the unlocked
        // car.
        host = new Host(prefs);
        Assert.Equal(coins, ScoreManager.Instance.totalCoins);
        Assert.Equal(best, ScoreManager.Instance.totalDriftAllTime);
        Assert.True(Controls.tiltControls);
        Do("click GUIManager.OnPlay", "click mapCarManager.nextCar");
        Assert.True(Shown("nextButton"));
    }
}
