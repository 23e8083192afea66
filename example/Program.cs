// The start: it does the Unity player's part for the game's scripts. It builds the game scene in
// code, as the Unity scene holds it, runs the frames, and takes a player's actions as typed
// commands, one a line (see README.md). The player's log goes to standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Takes the PlayerPrefs path from the first argument, else playerprefs.txt. It prints the
    /// first screen, then one result per input line. The loop stops on a quit command, on a handler
    /// that quits, or at the end of input.
    /// </summary>
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "playerprefs.txt");
        Console.WriteLine(host.Do("show"));
        string line;
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
            Console.WriteLine(host.Do(line));
        // At the end of input the game has not quit, so this still writes the PlayerPrefs file,
        // since Application.Quit saves before it sets HasQuit.
        if (!PlayerLoop.HasQuit)
            Application.Quit();
    }

    /// <summary>
    /// Starts the game with the PlayerPrefs kept in prefsFile and runs its first frame.
    /// </summary>
    public Host(string prefsFile)
    {
        // Start clears the engine's static state and builds the scene. Step then runs Start and
        // the first Update on every active behaviour, so the first "show" sees the opening screen.
        // A second Host on the same file starts over from what was saved.
        PlayerLoop.Start(prefsFile, BuildScene);
        PlayerLoop.Step();
    }

    /// <summary>
    /// The new object joins the engine's object list at once. An inactive parent hides all its
    /// children from activeInHierarchy, which Show and the tests read.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent == null ? null : parent.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Each component gets its own child object named after it, so Show lists it by that name.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Load holds back every Awake until this returns, so all references set here are in place
    /// before any script's Awake runs. It runs again on each LoadLevel.
    /// </summary>
    static void BuildScene()
    {
        Make("GameManager").AddComponent<GameManager>();
        ScoreManager score = Make("ScoreManager").AddComponent<ScoreManager>();
        GUIManager gui = Make("GUIManager").AddComponent<GUIManager>();
        SoundManager sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.startSound = Add<AudioSource>("raceStartSound", sound.gameObject);

        // All ten panels start inactive, and only loadingScreen starts shown. The tests expect
        // exactly one panel active after each frame.
        gui.mainMenuObj = Make("mainMenu", null, false);
        gui.carSelectObj = Make("carSelect", null, false);
        gui.mapSelectObj = Make("mapSelect", null, false);
        gui.gameHUDObj = Make("gameHUD", null, false);
        gui.levelsObj = Make("levels", null, false);
        gui.pauseObj = Make("pause", null, false);
        gui.gameOverObj = Make("gameOver", null, false);
        gui.levelCompleteObj = Make("levelComplete", null, false);
        gui.howToPlayObj = Make("howToPlay", null, false);
        gui.quitObj = Make("quit", null, false);
        gui.loadingScreen = Make("loadingScreen");
        // Made as children, so they show only while their panel does.
        gui.onTiltImage = Make("onTiltImage", gui.mainMenuObj);
        gui.restartButtonPause = Make("restartButtonPause", gui.pauseObj);
        GameObject hud = gui.gameHUDObj;
        gui.race = Make("race", hud);
        gui.brake = Make("brake", hud);
        gui.left = Make("left", hud);
        gui.right = Make("right", hud);
        gui.slowMotion = Make("slowMotion", hud);
        gui.resetCar = Make("resetCar", hud);
        gui.slomotionTimmer = Make("slomotionTimmer", hud);
        gui.timeSlider = Add<Image>("timeSlider", gui.slomotionTimmer);
        gui.timmer = Add<Text>("timmer", hud);
        gui.timmerGo = Add<Text>("timmerGo", hud);
        // The tests expect a race to run out after 120 seconds, showing 01:59 at first.
        gui.timeLap = 120;
        // Every public Text field of ScoreManager, such as Rank, gets an object under gameOver
        // named after the field, so a new Text field there needs no line here.
        foreach (FieldInfo f in typeof(ScoreManager).GetFields().Where(f => f.FieldType == typeof(Text)))
            f.SetValue(score, Add<Text>(f.Name, gui.gameOverObj));

        // Kept across reloads, so it has its object to itself.
        mapCarManager cars = Make("mapCarManager").AddComponent<mapCarManager>();
        cars.map_port = Make("map_port");
        cars.mapTestDrive = Make("mapTestDrive", null, false);
        cars.map_Carselection = Make("map_Carselection");
        cars.skidMarks = Make("skidMarks");
        // The map choices sit under mapSelect and show only with it.
        cars.map1 = Make("map1", gui.mapSelectObj);
        cars.map2 = Make("map2", gui.mapSelectObj);
        // The five cars are inactive templates. A race drives a copy that Instantiate names with
        // "(Clone)", for example car0(Clone).
        cars.cars = Enumerable.Range(0, 5).Select(i => Car("car" + i)).ToArray();
        cars.carsShowCase = Enumerable.Range(0, 5).Select(i => Make("showCase" + i, cars.map_Carselection)).ToArray();
        // 1 marks a car unlocked, so only car 0 starts free. The tests save carsLock1=1 once car 1
        // is bought.
        cars.carsLocked = new int[] { 1, 0, 0, 0, 0 };
        cars.totalCoins = Add<Text>("totalCoins", gui.carSelectObj);
        cars.notEnoghCoins = Make("notEnoghCoins", gui.carSelectObj);
        cars.nextButton = Make("nextButton", gui.carSelectObj);
        cars.unlockButton = Make("unlockButton", gui.carSelectObj);
        cars.price = Add<Text>("price", cars.unlockButton);

        // The tests check that this camera ends up following the race car's transform.
        Make("MainCamera", null, true, "MainCamera").AddComponent<CamSmoothFollow>();
        Make("carMain", null, true, "carMainObject").AddComponent<CarMain>();
        // The trigger flag decides which contact command a prop answers: enter and exit need a
        // trigger, and hit needs a solid collider. So finishLine, closeCorner and cone take enter,
        // while ground and wall take hit.
        Track("finishLine", "finish", true);
        Track("closeCorner", "close", true);
        Track("ground", "Ground", false);
        Track("wall", "Untagged", false);
        Track("cone", "rigidbody", true);
    }

    static GameObject Car(string name)
    {
        GameObject car = Make(name, null, false);
        car.AddComponent<Rigidbody>();
        car.AddComponent<CarVisuals>();
        car.AddComponent<CarColliders>();
        car.AddComponent<CloseColliders>();
        car.AddComponent<ScoreCar>();
        car.AddComponent<addRigidbody>();
        return car;
    }

    static void Track(string name, string tag, bool trigger)
    {
        // The collider sits on the named object itself, where Touch looks for it.
        Make(name, null, true, tag).AddComponent<Collider>().isTrigger = trigger;
    }

    /// <summary>
    /// Carries out one command and returns what it gives. An action runs one frame after it.
    /// </summary>
    public string Do(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm. A blank line returns "" and runs
        // no frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        // A missing word, a bad number, an unknown key or a missing handler becomes one "error:"
        // line, and no frame runs.
        try
        {
            switch (w[0])
            {
                case "click":
                    Click(w[1], w.Length > 2 ? w[2] : null);
                    break;
                case "key":
                    // The key reads as down only during the frame run below, since Step clears it.
                    PlayerLoop.Press(Enum.Parse<KeyCode>(w[1]));
                    break;
                case "tilt":
                    // Only the sideways tilt is set, and no frame runs. CarMain uses it as the
                    // steering value while tilt controls are on, so 0.5 steers half as hard as 1.
                    Input.acceleration = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), 0, 0);
                    return State();
                case "run":
                    // Seconds become whole frames of 0.02 s, so "run 4.2" is 210 frames and "run
                    // 0.5" is 25. Each frame advances game time by 0.02 times the time scale, so
                    // at scale 0 frames still run but the game stands still. Quitting ends the
                    // loop early.
                    for (int i = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) / PlayerLoop.FrameTime); i > 0 && !PlayerLoop.HasQuit; i--)
                        PlayerLoop.Step();
                    return State();
                case "enter":
                case "exit":
                case "hit":
                    // Contacts always involve the current car. The other object is the newest one
                    // with that name, so a later copy wins over an older one.
                    GameObject car = mapCarManager.instance.currCar;
                    GameObject other = PlayerLoop.Objects.LastOrDefault(o => o.name == w[1]);
                    // The bool conversion also rejects a destroyed car, as after a test drive
                    // ends.
                    if (!car || other == null)
                        return "error: no car, or no object " + w[1];
                    string message = w[0] == "hit" ? "OnCollisionEnter" : w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                    // Touch refuses a message that does not fit the collider, for example "enter
                    // ground", since ground is solid.
                    if (!PlayerLoop.Touch(car, other, message))
                        return "error: " + w[1] + " gives no " + message;
                    break;
                case "show":
                    return Show();
                case "quit":
                    // Saves the PlayerPrefs file and returns at once, with no frame after it.
                    Application.Quit();
                    return "quit";
                default:
                    return "error: unknown command " + w[0];
            }
        }
        catch (Exception e)
        {
            return "error: " + e.Message;
        }
        // Clicks, keys and contacts all end here, each followed by exactly one frame, and the
        // state after it is returned.
        PlayerLoop.Step();
        return State();
    }

    // A button's handler: Component.method, with its argument if it takes one.
    static void Click(string handler, string argument)
    {
        string[] parts = handler.Split('.');
        Component target = PlayerLoop.Find(parts[0]);
        MethodInfo method = target == null ? null : target.GetType().GetMethod(parts[parts.Length - 1]);
        if (method == null)
            throw new ArgumentException("no handler " + handler);
        object[] args = method.GetParameters()
            .Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try
        {
            // An exception inside the handler goes to the log, and Do still runs its frame.
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, the exception is logged and the game goes on.
            Debug.Log(e.InnerException.GetType().Name + " in " + handler + ": " + e.InnerException.Message);
        }
    }

    /// <summary>
    /// Gives, for example, "GAME, time scale 0.75".
    /// </summary>
    static string State()
    {
        return GameManager.Instance.mainstate + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture);
    }

    // What the screen shows: each active object with its text or fill, and the car.
    static string Show()
    {
        string shown = State();
        // Objects come in creation order, and only those active up their whole parent chain are
        // listed.
        foreach (GameObject o in PlayerLoop.Objects.Where(o => o.activeInHierarchy))
        {
            shown += "\n  " + o.name;
            if (o.GetComponent<Text>() != null)
                shown += ": \"" + o.GetComponent<Text>().text + "\"";
            if (o.GetComponent<Image>() != null)
                shown += ": fill " + o.GetComponent<Image>().fillAmount.ToString("F2", CultureInfo.InvariantCulture);
        }
        GameObject car = mapCarManager.instance.currCar;
        // A missing or destroyed car is left out. The position shows one decimal, for example
        // (0.0, 0.0, 24.3).
        if (car)
            shown += "\n  car at " + car.transform.position + ", speed " + car.GetComponent<Rigidbody>().velocity.magnitude.ToString("F1", CultureInfo.InvariantCulture);
        return shown;
    }
}
