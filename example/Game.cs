// Does the engine's part for the scripts in src/: builds what each scene holds, starts from scene 0
// and plays the commands read from standard input (click NAME, wait SECONDS, park, leave),
// printing what the screen shows after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the text front end to the engine: builders fill Engine.scenes, Run turns one command into
/// frames, and Show prints the visible objects after each command.
/// </summary>
public static class Game
{
    /// <summary>
    /// True between a park command and the next leave or scene load; while it is true, every frame
    /// sends OnTriggerStay with the parking point's collider to the player.
    /// </summary>
    static bool parked;

    /// <summary>
    /// Runs until standard input ends, one command per line; a blank or unknown line falls to the
    /// default case and prints the command list.
    /// </summary>
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    /// <summary>
    /// The tests call this after resetting the engine. It must leave scene 0 loaded: wait 0 runs no
    /// frames, but the pending load makes Run play one frame, which builds the splash, sends Awake,
    /// then Start and Update.
    /// </summary>
    public static void Start()
    {
        // Each builder runs inside Engine.Load after every object not kept by DontDestroyOnLoad is
        // destroyed. Awake reaches active behaviours only after the builder returns, so a builder
        // may wire fields in any order.
        Engine.scenes[0] = Splash;
        Engine.scenes[1] = Menu;
        Engine.scenes[2] = Level;
        SceneManager.LoadSceneAsync(0);
        Run("wait 0");
    }

    public static void Run(string command)
    {
        // Splitting into at most two parts keeps a name with spaces whole, so "click Level 3"
        // would look for an object named "Level 3".
        var words = command.Split(' ', 2);
        switch (words[0])
        {
            case "click":
                // Several objects share a name, such as Retry in both PauseMenu and GameOverMenu,
                // or MainMenu as a menu panel. So only active objects with an interactable Button
                // count, and the first in creation order wins.
                var button = Engine.objects.Where(o => o.name == words[1] && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.interactable);
                // The click runs as the input of one frame, after any pending load and before
                // Start and Update.
                if (button == null) Console.WriteLine(words[1] + " cannot be pressed");
                else Frame(button.onClick);
                break;
            case "wait":
                // Counts unscaled frames of 1/64 s: wait 4.9 gives Math.Round(313.6) = 314 frames,
                // and wait 0 gives none. Game time advances frameTime × timeScale per frame, so at
                // timeScale 0.001 a wait of 10 s moves the game 0.01 s.
                for (var frames = Math.Round(double.Parse(words[1]) / Engine.frameTime); frames > 0; frames--) Frame();
                break;
            case "park":
            case "leave":
                // Parking needs the level scene, build index 2. GetActiveScene reports the last
                // load the engine finished, not one still pending.
                if (SceneManager.GetActiveScene().buildIndex != 2)
                {
                    Console.WriteLine("There is no parking point here");
                    break;
                }
                // park only sets the flag, and Frame's wrapper sends the stay messages from this
                // very frame on. leave clears the flag and sends one OnTriggerExit to the player.
                parked = words[0] == "park";
                Frame(parked ? null : () => Engine.Send(PlayerController.instance, "OnTriggerExit", ParkingPoint().GetComponent<Collider>()));
                break;
            default:
                Console.WriteLine("commands: click NAME, wait SECONDS, park, leave");
                break;
        }
        // The engine finishes a scene load within a few frames; show the scene it loaded.
        if (Engine.loadPending) Frame();
        Show(null, "");
    }

    static void Frame(Action input = null)
    {
        // A scene load destroys the level and its parking point, so a park made before Retry or
        // Next does not carry into the new level. The flag is cleared here, before Engine.Frame
        // performs the load.
        if (Engine.loadPending) parked = false;
        // The wrapper runs inside Engine.Frame after any pending load, so ParkingPoint() looks up
        // the new GameManager. The stay message goes before the input, and Send drops it while the
        // player's object is inactive.
        Engine.Frame(() =>
        {
            // The parking point is a child of its level object, so it is active only while that
            // level is shown.
            if (parked && ParkingPoint().activeInHierarchy)
                Engine.Send(PlayerController.instance, "OnTriggerStay", ParkingPoint().GetComponent<Collider>());
            input?.Invoke();
        });
    }

    /// <summary>
    /// Indexes gameStats by GameManager.instance.levelId. It is reached only while parked or on
    /// leave, and both of those need build index 2.
    /// </summary>
    static GameObject ParkingPoint() => GameManager.instance.gameStats[GameManager.instance.levelId].parkingPoints;

    /// <summary>
    /// Prints active objects depth first in creation order, two spaces deeper per level; the level
    /// timer prints four spaces in, under Canvas and TimerPanel, as "Timer: 00 : 39". Anything
    /// under a hidden object is skipped, because activeInHierarchy checks every parent.
    /// </summary>
    static void Show(GameObject parent, string indent)
    {
        foreach (var o in Engine.objects.Where(o => o.parent == parent && o.activeInHierarchy).ToList())
        {
            var line = indent + o.name;
            // Newlines become " / " so each object stays on one output line; the two-line
            // completion text prints as "Level completed / 50 $ rewarded".
            if (o.GetComponent<Text>() is Text text) line += ": " + text.text.Replace("\n", " / ");
            if (o.GetComponent<Slider>() is Slider slider) line += " = " + slider.value;
            if (o.GetComponent<Image>() is Image image) line += " filled " + image.fillAmount.ToString("0.00");
            if (o.GetComponent<Button>() is Button button) line += button.interactable ? " [can press]" : " [cannot press]";
            if (o.GetComponent<PlayerController>() != null) line += " at " + o.transform.position;
            Console.WriteLine(line);
            Show(o, indent + "  ");
        }
    }

    /// <summary>
    /// Panels start hidden unless active is passed, Labels start shown, and Buttons always sit on
    /// an active object with only interactable varying.
    /// </summary>
    static GameObject Panel(GameObject parent, string name, bool active = false) => new GameObject(name, parent, active);

    static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        var label = new GameObject(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(GameObject parent, string name, Action onClick, bool interactable = true)
    {
        var button = new GameObject(name, parent).AddComponent<Button>();
        button.onClick = onClick;
        button.interactable = interactable;
        return button;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The SingletonManager object carries the AudioSource that prints the clip names. The splash
    /// gets 5 s, which the tests' wait 5 reaches. The ad addresses go on the static
    /// ConsoliAds.Instance, so they outlive every scene and Engine.Reset.
    /// </summary>
    static void Splash()
    {
        var singleton = new GameObject("SingletonManager");
        singleton.AddComponent<AudioSource>();
        var manager = singleton.AddComponent<SingletonManager>();
        manager.siren = Clip("siren");
        manager.click = Clip("click");
        manager.levelComplete = Clip("levelComplete");
        manager.levelFail = Clip("levelFail");
        manager.purchsed = Clip("purchsed");
        new GameObject("Splash").AddComponent<SplashManager>().splashTime = 5;
        ConsoliAds.Instance.moreFunURL = "https://example.com/more-games";
        ConsoliAds.Instance.rateUsURL = "https://example.com/rate-us";
    }

    /// <summary>
    /// Only MainMenu starts shown; the buttons call the scripts' methods, which switch panels
    /// through the fields set here.
    /// </summary>
    static void Menu()
    {
        var canvas = new GameObject("Canvas");
        var mainPanel = Panel(canvas, "MainMenu", true);
        var vehiclePanel = Panel(canvas, "VehicleSelection");
        var levelPanel = Panel(canvas, "LevelSelection");

        var mainMenu = mainPanel.AddComponent<MainMenu>();
        mainMenu.vehicleSelctionPanel = vehiclePanel;
        Button(mainPanel, "Play", mainMenu.GotoCarSelection);
        Button(mainPanel, "MoreGames", mainMenu.MoreGame);
        Button(mainPanel, "RateUs", mainMenu.RateUs);

        var shop = vehiclePanel.AddComponent<VehicleSelection>();
        // Car1 to Car6 sit at index 0 to 5, and the five arrays below are read by the same index:
        // Car2 costs carPrice[1] = 50 and has speed 0.5.
        shop.vehicles = Enumerable.Range(1, 6).Select(i => new GameObject("Car" + i, vehiclePanel)).ToArray();
        shop.carPrice = new[] { 0, 50, 100, 200, 350, 500 };
        shop.speedValues = new[] { 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f };
        shop.strenghtValues = new[] { 0.5f, 0.4f, 0.7f, 0.6f, 0.8f, 0.9f };
        shop.handlingValues = new[] { 0.6f, 0.7f, 0.5f, 0.8f, 0.7f, 0.9f };
        shop.accelerationValues = new[] { 0.3f, 0.5f, 0.6f, 0.6f, 0.9f, 1f };
        shop.coins = Label(vehiclePanel, "Coins");
        shop.carPriceLabel = Label(vehiclePanel, "Price");
        shop.carPurchasePopup = Label(vehiclePanel, "PurchasePopup", active: false);
        shop.speed = new GameObject("Speed", vehiclePanel).AddComponent<Slider>();
        shop.strenght = new GameObject("Strength", vehiclePanel).AddComponent<Slider>();
        shop.handling = new GameObject("Handling", vehiclePanel).AddComponent<Slider>();
        shop.acceleration = new GameObject("Acceleration", vehiclePanel).AddComponent<Slider>();
        Button(vehiclePanel, "Back", shop.Back);
        Button(vehiclePanel, "Next", shop.Next);
        shop.selectBtn = Button(vehiclePanel, "Select", shop.Select).gameObject;
        shop.purchaseBtn = Button(vehiclePanel, "Purchase", shop.PurchaseCar).gameObject;
        Button(vehiclePanel, "BackToMenu", shop.BackToMainMenu);
        shop.levelSelectionPanel = levelPanel;
        shop.mainMenu = mainPanel;

        var levelSelection = levelPanel.AddComponent<LevelSelection>();
        // Ten buttons, Level0 to Level9, start non-interactable; each lambda captures its own id,
        // so Level3 calls PlayThisLevel(3).
        levelSelection.levels = Enumerable.Range(0, 10)
            .Select(id => Button(levelPanel, "Level" + id, () => levelSelection.PlayThisLevel(id), false)).ToArray();
        Button(levelPanel, "BackToVehicles", levelSelection.BackToVehicleSelection);
        levelSelection.carSelectionPanel = vehiclePanel;
        levelSelection.loading = Panel(levelPanel, "Loading");
    }

    /// <summary>Levels 2, 5 and 8 are chasing levels, the others parking; odd ids are also time trials.</summary>
    static void Level()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.parkingMessage = "Park the car on the parking point";
        manager.stopTheCarMessage = "Stop the car";
        // For example, id 1 is a parking time trial with 30 + 10 = 40 s and 75 reward points, and
        // id 2 is a chasing level with 50 s and 100 points.
        manager.gameStats = Enumerable.Range(0, 10).Select(id =>
        {
            // Each level object starts hidden, and its ParkingPoint child, tagged parkPoint and
            // holding a Collider, is active only when the level is.
            var level = new GameObject("Level" + id, active: false);
            var parkingPoint = new GameObject("ParkingPoint", level) { tag = "parkPoint" };
            parkingPoint.AddComponent<Collider>();
            return new GameStats
            {
                level = level,
                parkingPoints = parkingPoint,
                wayPoints = new GameObject("WayPoints" + id, active: false),
                isChasingLevel = id % 3 == 2,
                isParkingLevel = id % 3 != 2,
                isTimeTrialLevel = id % 2 == 1,
                totalTimeForLevel = 30 + 10 * id,
                rewardPoints = 50 + 25 * id,
            };
        }).ToArray();
        // Spawn points share the level index: id 3 places the car at (60, 0, 15), turned 108
        // degrees.
        manager.posForCars = Enumerable.Range(0, 10).Select(id =>
        {
            var spawn = new GameObject("Spawn" + id).transform;
            spawn.position = new Vector3(20 * id, 0, 5 * id);
            spawn.eulerAngles = new Vector3(0, 36 * id, 0);
            return spawn;
        }).ToArray();
        // Car1 to Car6 start hidden, in the shop's order, and each carries a PlayerController for
        // the park commands to reach.
        manager.cars = Enumerable.Range(1, 6).Select(i =>
        {
            var car = new GameObject("Car" + i, active: false);
            car.AddComponent<PlayerController>();
            return car;
        }).ToArray();

        // GameMenu and TimerPanel start shown and the other panels hidden; Parking is an Image
        // whose fill Show prints as the parking bar.
        var canvas = new GameObject("Canvas");
        var ui = canvas.AddComponent<UIManager>();
        ui.gameMenu = Panel(canvas, "GameMenu", true);
        Button(ui.gameMenu, "Pause", ui.PaueeGame);
        ui.pauseMenu = Panel(canvas, "PauseMenu");
        Button(ui.pauseMenu, "Resume", ui.ResumeGame);
        Button(ui.pauseMenu, "Retry", ui.Retry);
        Button(ui.pauseMenu, "MainMenu", ui.MainMenu);
        ui.gameOverMenu = Panel(canvas, "GameOverMenu");
        Button(ui.gameOverMenu, "Retry", ui.Retry);
        Button(ui.gameOverMenu, "MainMenu", ui.MainMenu);
        ui.levelCompletedMenu = Panel(canvas, "LevelCompletedMenu");
        ui.levelCompletedText = Label(ui.levelCompletedMenu, "LevelCompletedText", "Level completed");
        Button(ui.levelCompletedMenu, "Next", ui.NextLevel);
        Button(ui.levelCompletedMenu, "MainMenu", ui.MainMenu);
        ui.objective = Panel(canvas, "Objective");
        ui.objectiveText = Label(ui.objective, "ObjectiveText");
        Button(ui.objective, "OK", ui.OkObjective);
        ui.timerPanel = Panel(canvas, "TimerPanel", true);
        ui.timer = Label(ui.timerPanel, "Timer");
        ui.parking = new GameObject("Parking", canvas).AddComponent<Image>();
        ui.loading = Panel(canvas, "Loading");
    }
}
