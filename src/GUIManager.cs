/*
 * Drives the game's screens and race HUD from one scene object. Button handlers mostly just write
 * GameManager.Instance.mainstate, and Update polls that state every frame, switching on the one
 * matching panel and switching off the other nine. Update also runs a start countdown that hands
 * over to the race clock, which calls gameOver when it reaches zero. It also runs a slow-motion
 * meter that drains while Time.timeScale is lowered and refills slowly afterward. The chosen
 * steering mode is stored under the PlayerPrefs key gameControls and pushed to the CarMain found
 * by tag.
 */
using UnityEngine;
 
using UnityEngine.UI;

public class GUIManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so scene objects can reach it through Instance from their Start onward; a
    /// second GUIManager would replace the first.
    /// </summary>
    private static GUIManager instance;

    public GameObject mainMenuObj;
    public GameObject carSelectObj;
    public GameObject mapSelectObj;
    public GameObject gameHUDObj;
    public GameObject levelsObj;
    public GameObject pauseObj;
    public GameObject gameOverObj;
    public GameObject levelCompleteObj;
    public GameObject howToPlayObj;
    public GameObject quitObj;
    public GameObject onTiltImage;
    public GameObject race;
    public GameObject brake;
    public GameObject left;
    public GameObject right;
    public GameObject slomotionTimmer;
    public GameObject slowMotion;
    public GameObject resetCar;
    public GameObject loadingScreen;
    /// <summary>
    /// Shows the slow-motion reserve; Update sets fillAmount to slowmotiontime / 10, so a 10-second
    /// reserve reads as full.
    /// </summary>
    public Image timeSlider;
    /// <summary>
    /// Time.timeScale used while slow motion is on; OnResume restores it if the meter was still
    /// running at pause.
    /// </summary>
    public float slowTime = .75f;
    public int timeRemaining;
    /// <summary>
    /// True while the race clock counts down; Update sets it when the countdown ends and clears it
    /// when the clock reaches zero.
    /// </summary>
    public bool startTimmer;
    /// <summary>
    /// True during the pre-race countdown that StartLevel begins.
    /// </summary>
    public bool GO123;
    /// <summary>
    /// Seconds left on the race clock, copied from timeLap when the countdown ends.
    /// </summary>
    public float totalTime;
    /// <summary>
    /// Countdown seconds; with F0 rounding the label steps from 4 down to 1, and GO replaces it for
    /// the last second.
    /// </summary>
    public float TimeGO123;
    public Text timmer;
    /// <summary>
    /// Shows the countdown and is blanked every frame once the race clock runs.
    /// </summary>
    public Text timmerGo;


    public static GUIManager Instance{
        get {
            return instance;
        }
    }

    public int bestScore;
    public int PPBScore;
    public int gameControls;
    /// <summary>
    /// True while slow motion is on; Update drains the meter only in this state.
    /// </summary>
    public bool slowmotionTimmer;
    /// <summary>
    /// Slow-motion reserve in seconds, 10 when full; it drains at one per scaled second and refills
    /// at a tenth of that.
    /// </summary>
    public float slowmotiontime;
    /// <summary>
    /// Race length in seconds; the clock starts from it, and gameOver takes timeTaken as this minus
    /// the time left.
    /// </summary>
    public float timeLap;
    public GameObject restartButtonPause;
    /// <summary>
    /// Set when a normal race ends; ScoreCar watches it to submit the score once.
    /// </summary>
    public bool gameOverFlag;

	void Awake ()
    {
        instance = this;
	}

	// Use this for initialization..
	void Start () 
    {
        // Keeps the screen on, since tilt steering gives no touches.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Slow motion starts off, with a full 10-second reserve.
        slowmotionTimmer = false;
        slowmotiontime = 10;
        loadingScreen.SetActive(false);
        // Driving buttons stay hidden until the race clock starts; Update shows them.
        buttonInactive();

        // Restores the saved steering mode: 1 means tilt, and any other value, including the
        // default 0 for an unset key, means on-screen buttons.
        if (PlayerPrefs.GetInt("gameControls") == 1)
        {
            // Needs an object tagged carMainObject that carries a CarMain component, or this call
            // throws.
            GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().getConntrolValue(true);
            onTiltImage.SetActive(true);
        }
        else
        {
            GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().getConntrolValue(false);
            onTiltImage.SetActive(false);
        }
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void getBestScore() {
    }

    public void OnHowToPlay() {
        // Handlers like this only set the state; Update swaps the visible panel on the next frame.
        GameManager.Instance.mainstate = GameManager.MainStates.HOWTOPLAY;
    }

	public void Rate()
	{
		Application.OpenURL("market://details?id=com.milevio.drift.racing.fever");
	}

	public void OnShare()
	{
		

		SocialNetworks.ShareURL("Drift Racing Fever 2017","https://play.google.com/store/apps/details?id=com.milevio.drift.racing.fever");

	}
	public void OnMoreApps()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID&hl=en");
	}

	public void OnQuit()
	{
		GameManager.Instance.mainstate = GameManager.MainStates.QUIT;
	}

    /// <summary>
    /// Saves tilt steering for the next Start and applies it to the car at once; onButton does the
    /// same for buttons with 0.
    /// </summary>
    public void onTilt()
    {
        PlayerPrefs.SetInt("gameControls", 1);
        GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().getConntrolValue(true);
        onTiltImage.SetActive(true);
    }

    public void onButton()
    {
        PlayerPrefs.SetInt("gameControls", 0);
        GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().getConntrolValue(false);
        onTiltImage.SetActive(false);
    }

    /// <summary>
    /// Run by Invoke from gameOver, then freezes play with timeScale 0.
    /// </summary>
    void Ad()
    {
        AdsAPI.Instance.GameOverAD();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Called by Update when the race clock runs out. A normal race records the time, shows the
    /// game-over panel and an ad. A test drive skips scoring and goes back to car selection.
    /// </summary>
    public void gameOver()
    {

        if (!mapCarManager.instance.testDrive)
        {
            gameOverFlag = true;
            // Example: timeLap 90 with totalTime just below zero, say -0.02, gives (int)90.02 = 90
            // seconds.
            ScoreManager.Instance.timeTaken = (int)(timeLap - totalTime);
            GameManager.Instance.mainstate = GameManager.MainStates.GAMEOVER;
            GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().resetValues();
            // The half-second delay runs on scaled time, so it takes longer in real time while
            // slow motion is on.
            Invoke("Ad", .5f);
           
        }
        else {
            GameObject.FindGameObjectWithTag("carMainObject").GetComponent<CarMain>().resetValues();
            mapCarManager.instance.TestDriveBack();
            GameManager.Instance.mainstate = GameManager.MainStates.CARSELECT;
           
        }
    }

    public void OnResume()
    {
        GameManager.Instance.mainstate = GameManager.MainStates.GAME;
        // A meter still running at pause brings back the slowed speed, otherwise play resumes at
        // 1.
        Time.timeScale = slowmotionTimmer ? slowTime : 1;
    }

    /// <summary>
    /// Restart is hidden in test drives. timeScale 0 makes the scaled deltaTime zero, so every
    /// clock in Update stops until resume.
    /// </summary>
    public void OnPause()
    {
        AdsAPI.Instance.PauseMenuAD();
        GameManager.Instance.mainstate = GameManager.MainStates.PAUSE;
        if (mapCarManager.instance.testDrive)
        {
            restartButtonPause.SetActive(false);
        }
        else
        {
            restartButtonPause.SetActive(true);
        }
        Time.timeScale = 0;
    }

    public void OnRestart()
    {
        loadingScreen.SetActive(true);
        // Both this and OnGotoMenu reload scene index 1; only this restart path sets ppVal to 1
        // first.
        PlayerPrefs.SetInt("ppVal",1);
        Application.LoadLevel(1);
        
    }

    public void OnGotoMenu()
    {
        loadingScreen.SetActive(true);
        Application.LoadLevel(1);
        GameManager.Instance.mainstate = GameManager.MainStates.MENU;
    }

    /// <summary>
    /// Leaves the quit panel without reloading anything.
    /// </summary>
    public void QuittoMenu()
    {
        GameManager.Instance.mainstate = GameManager.MainStates.MENU;
    }
    public void exit()
    {
        Application.Quit();
    }

    public void OnPlay()
    {
        GameManager.Instance.mainstate = GameManager.MainStates.CARSELECT;
        mapCarManager.instance.onPlayGame();
    }

    public void OnCarNext()
    {
        GameManager.Instance.mainstate = GameManager.MainStates.MAP;
        mapCarManager.instance.onCarNext();
    }

    /// <summary>
    /// Enters GAME and starts the 4-second countdown; Update starts the race clock when it ends.
    /// </summary>
    public void StartLevel()
    {
        GameManager.Instance.mainstate = GameManager.MainStates.GAME;
        

        mapCarManager.instance.onStartRace();
        GO123 = true;
        TimeGO123 = 4;
        SoundManager.Instance.startSoundclip();

    }

    /// <summary>
    /// Shows every driving control, as used for button steering.
    /// </summary>
    public void buttonActive()
    {
        race.SetActive(true);
        brake.SetActive(true);
        left.SetActive(true);
        right.SetActive(true);
        slomotionTimmer.SetActive(true);
        slowMotion.SetActive(true);
        resetCar.SetActive(true);
    }

    public void buttonInactive()
    {
        race.SetActive(false);
        brake.SetActive(false);
        left.SetActive(false);
        right.SetActive(false);
        slomotionTimmer.SetActive(false);
        slowMotion.SetActive(false);
        resetCar.SetActive(false);

      
    }

    /// <summary>
    /// Toggles slow motion: any timeScale below 1 counts as on, so a second press returns to full
    /// speed and stops the drain.
    /// </summary>
    public void slowMotionMethod()
    {
        if (Time.timeScale < 1)
        {
            Time.timeScale = 1f;
            slowmotionTimmer = false;

        }
        else
        {
            Time.timeScale = slowTime;
            slowmotionTimmer = true;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        

        // While the clock runs, the control set is reapplied every frame: button steering shows
        // all of them, while tilt hides left and right.
        if (startTimmer)
        {
            if (PlayerPrefs.GetInt("gameControls") == 0)
            {
                Debug.Log("Button Active " + PlayerPrefs.GetInt("gameControls"));
                buttonActive();
            }
            else
            {
                race.SetActive(true);
                slowMotion.SetActive(true);
                brake.SetActive(true);
                resetCar.SetActive(true);
                left.SetActive(false);
                right.SetActive(false);
            }
            // Example: with 0.5 seconds left and a 0.6 frame, totalTime becomes -0.1, gameOver
            // runs and the clock stops.
            totalTime -= Time.deltaTime;
            timmerGo.text = string.Empty;
            // The cast truncates, so 59.7 seconds shows as 00:59.
            timmer.text = ScoreManager.Instance.GetTimeString((int)totalTime);
            if (totalTime <= 0)
            {
                gameOver();
                startTimmer = false;

            }
        }
        if (GO123)
        {
            TimeGO123 -= Time.deltaTime;
            timmerGo.text = TimeGO123.ToString("F0");
            if (TimeGO123 <= 1)
            {
                timmerGo.text = string.Format("GO");
                if (TimeGO123 <= 0)
                {
                    startTimmer = true;
                    totalTime = timeLap;
                    if (mapCarManager.instance.testDrive)
                    {
                        // Test drives get a quarter of the lap time; for example, 120 seconds
                        // becomes 30.
                        totalTime /= 4;
                    }
                    GO123 = false;

                }

            }
        }
        if (slowmotionTimmer)
        {
            // Drains by scaled time; at slowTime 0.75 a full meter lasts 10 scaled seconds, about
            // 13.3 real seconds, before speed returns to 1.
            slowmotiontime -= Time.deltaTime;
            timeSlider.fillAmount = slowmotiontime / 10;
            if (slowmotiontime <= 0)
            {
                Time.timeScale = 1f;
                slowmotionTimmer = false;
            }
        }

        else if (!slowmotionTimmer)
        {
            // The fill gains deltaTime/100 and the reserve deltaTime/10, which keeps fill equal to
            // reserve/10; an empty meter takes 100 seconds to refill.
            if (timeSlider.fillAmount < 1 && slowmotiontime < 10)
            {
                timeSlider.fillAmount += Time.deltaTime / 100;
                slowmotiontime += Time.deltaTime / 10;
            }
        }
       
        // Escape works as Back: each state maps to one parent, and MENU and QUIT swap. Only the
        // first matching branch runs, so one press moves one step.
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.MENU)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.QUIT;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.QUIT)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.MENU;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.CARSELECT)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.MENU;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.MAP)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.CARSELECT;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.PAUSE)
        {
            // OnResume and OnPause set the state again and also fix timeScale, the ad and the
            // restart button.
            GameManager.Instance.mainstate = GameManager.MainStates.GAME;
            OnResume();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.GAME)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.PAUSE;
            OnPause();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.LEVELS)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.MENU;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.mainstate == GameManager.MainStates.HOWTOPLAY)
        {
            GameManager.Instance.mainstate = GameManager.MainStates.MENU;

        }

        // Each branch runs only while its own panel is still inactive, so the ten SetActive calls
        // happen once per state change rather than every frame.
        if (GameManager.Instance.mainstate == GameManager.MainStates.GAME && !gameHUDObj.activeSelf)
        {
            gameHUDObj.SetActive(true);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.MENU && !mainMenuObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(true);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.CARSELECT && !carSelectObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(true);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.MAP && !mapSelectObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(true);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.LEVELS && !levelsObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(true);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.PAUSE && !pauseObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(true);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.GAMEOVER && !gameOverObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(true);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.LEVELCOMPLETE && !levelCompleteObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(true);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.HOWTOPLAY && !howToPlayObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(true);
            quitObj.SetActive(false);
        }
        else if (GameManager.Instance.mainstate == GameManager.MainStates.QUIT && !quitObj.activeSelf)
        {
            gameHUDObj.SetActive(false);
            mainMenuObj.SetActive(false);
            carSelectObj.SetActive(false);
            mapSelectObj.SetActive(false);
            levelsObj.SetActive(false);
            pauseObj.SetActive(false);
            gameOverObj.SetActive(false);
            levelCompleteObj.SetActive(false);
            howToPlayObj.SetActive(false);
            quitObj.SetActive(true);
        }
	
	}
}
