/*
 * Plays whole games through Game.Run, then checks the scene objects, the stored PlayerPrefs and
 * the printed lines. The constructor deletes the stored prefs. Restart clears the engine's objects
 * and timers, drops the static SingletonManager.instance, points Console at this test's writer and
 * loads scene 0 again. Restart alone keeps the prefs file, so a test can check progress across a
 * new game. The assembly attribute runs tests one at a time, because the engine lists, Console and
 * the prefs file are shared by the whole process.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh game with the example's scenes and commands.
public class GameTests
{
    /// <summary>
    /// Gathers every printed line, including the tree Show prints after each command, so checks on
    /// ads, sounds and the browser use Contains.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Restart();
    }

    /// <summary>
    /// Instance is nulled after Reset so that the new splash's manager becomes the one manager
    /// rather than meeting the old one.
    /// </summary>
    void Restart()
    {
        Engine.Reset();
        SingletonManager.instance = null;
        System.Console.SetOut(output);
        Game.Start();
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands) Game.Run(command);
    }

    /// <summary>
    /// A level can be picked only when its id is below levelsUnlocked, so PlayLevel(2, 3) opens
    /// level 2. wait 5 covers the splash, and Select takes Car1, unlocked by default.
    /// </summary>
    static void PlayLevel(int id, int levelsUnlocked = 1)
    {
        PlayerPrefs.SetInt("levelsUnlocked", levelsUnlocked);
        Play("wait 5", "click Play", "click Select", "click Level" + id);
    }

    /// <summary>
    /// Gives null when nothing of that name is active, so Assert.Null means hidden or gone; Text
    /// throws for such a name.
    /// </summary>
    static GameObject Shown(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    static string Text(string name) => Shown(name).GetComponent<Text>().text;
    /// <summary>
    /// Changes only when a load finishes, and Run finishes any pending load before it returns.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void SplashShowsTheBannerAndLoadsTheMenuAfterSplashTime()
    {
        // 4.9 s is Math.Round(313.6) = 314 frames and 0.1 s is 6 frames, so the menu loads at
        // frame 320, exactly 5 s.
        Play("wait 4.9");
        Assert.Equal(0, Scene);
        Play("wait 0.1");
        Assert.Equal(1, Scene);
        Assert.Contains("Ad: banner 1", output.ToString());
    }

    [Fact]
    public void OneManagerKeepsTheDefaultsAndProgressAcrossLoadsAndRestarts()
    {
        var manager = SingletonManager.instance;
        // The manager writes these defaults into empty prefs: Car1 unlocked, Car6 locked, one
        // level and 100 coins.
        Assert.Equal(new[] { 1, 0, 1, 100 }, new[] { "carsUnlocked1", "carsUnlocked6", "levelsUnlocked", "totalCoins" }.Select(PlayerPrefs.GetInt));
        // Buys Car2 for 50, leaving the 50 coins that the restarted game reads back.
        Play("wait 5", "click Play", "click Next", "click Purchase");
        Assert.Same(manager, Engine.objects.Select(o => o.GetComponent<SingletonManager>()).Single(m => m != null));
        PlayerPrefs.SetInt("levelsUnlocked", 4);

        // Restart keeps the prefs file, so 50 coins and four levels, Level0 to Level3, come back.
        Restart();
        Play("wait 5", "click Play", "click Next");
        Assert.Equal("50", Text("Coins"));
        Play("click Select");
        Assert.True(Shown("Level3").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ResetPlayerPrefsWritesTheDefaultsAgain()
    {
        var splash = Engine.scenes[0];
        Engine.scenes[0] = () =>
        {
            splash();
            // Every load of scene 0 flags its newest manager copy, including the copy loaded later
            // while the first still lives.
            Engine.objects.Last(o => o.name == "SingletonManager").GetComponent<SingletonManager>().resetPlayerPrefs = true;
        };
        Play("wait 5", "click Play", "click Next", "click Purchase");
        // A second copy, loaded while the manager lives, is destroyed and wipes nothing.
        SceneManager.LoadSceneAsync(0);
        Play("wait 0");
        Assert.Equal((50, 1), (PlayerPrefs.GetInt("totalCoins"), PlayerPrefs.GetInt("carsUnlocked2")));
        // With the engine cleared and instance null, the next splash's manager is the only one, so
        // its reset brings back 100 coins and a locked Car2.
        Engine.Reset();
        SingletonManager.instance = null;
        SceneManager.LoadSceneAsync(0);
        Play("wait 0");
        Assert.Equal(100, SingletonManager.instance.totalCoins);
        Assert.Equal(0, PlayerPrefs.GetInt("carsUnlocked2"));
    }

    [Fact]
    public void MainMenuShowsAnAdOpensTheStoreAndThePlayPanel()
    {
        // Play comes last because it hides the main panel, which holds the other two buttons.
        Play("wait 5", "click MoreGames", "click RateUs", "click Play");
        Assert.Contains("Ad: interstitial 1", output.ToString());
        Assert.Contains("Browser: https://example.com/more-games", output.ToString());
        Assert.Contains("Browser: https://example.com/rate-us", output.ToString());
        Assert.NotNull(Shown("VehicleSelection"));
        Assert.Null(Shown("MainMenu"));
        Assert.Contains("Sound: click", output.ToString());
    }

    [Fact]
    public void ShopStepsThroughTheCarsAndStopsAtTheEnds()
    {
        // Back on Car1 stays on Car1 at $ 0.
        Play("wait 5", "click Play", "click Back");
        Assert.Equal("$ 0", Text("Price"));
        Play("click Next");
        // Car2 reads index 1 of each array in Menu.
        Assert.Equal(("$ 50", 0.5f, 0.4f, 0.7f, 0.5f), (Text("Price"), Shown("Speed").GetComponent<Slider>().value,
            Shown("Strength").GetComponent<Slider>().value, Shown("Handling").GetComponent<Slider>().value, Shown("Acceleration").GetComponent<Slider>().value));
        Assert.NotNull(Shown("Purchase"));
        Assert.Null(Shown("Select"));
        // Four Nexts reach Car6 and the fifth tests the end; five Backs then go from index 5 to 0.
        Play("click Next", "click Next", "click Next", "click Next", "click Next");
        Assert.Equal("$ 500", Text("Price"));
        Assert.NotNull(Shown("Car6"));
        Play("click Back", "click Back", "click Back", "click Back", "click Back");
        Assert.NotNull(Shown("Car1"));
        Assert.NotNull(Shown("Select"));
        Assert.Equal("100", Text("Coins"));
    }

    [Fact]
    public void AnExactBalanceBuysTheCarForGood()
    {
        // Car3 costs 100, exactly the starting coins, so the balance ends at 0.
        Play("wait 5", "click Play", "click Next", "click Next", "click Purchase");
        Assert.Equal("0", Text("Coins"));
        Assert.Equal("Vehicle puchased sucessfully", Text("PurchasePopup"));
        Assert.Equal(0, PlayerPrefs.GetInt("totalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("carsUnlocked3"));
        Assert.Contains("Sound: purchsed", output.ToString());
        // Stepping away and back shows Select instead of Purchase for the bought car.
        Play("click Back", "click Next");
        Assert.NotNull(Shown("Select"));
    }

    [Fact]
    public void TooFewCoinsChangeNothing()
    {
        // Car4 costs 200 against 100 coins.
        Play("wait 5", "click Play", "click Next", "click Next", "click Next", "click Purchase");
        Assert.Equal("Not Enough coins", Text("PurchasePopup"));
        Assert.Equal(100, PlayerPrefs.GetInt("totalCoins"));
        Assert.Equal(0, PlayerPrefs.GetInt("carsUnlocked4"));
        Assert.NotNull(Shown("Purchase"));
    }

    [Fact]
    public void SelectOpensLevelSelectionAndBackButtonsReturn()
    {
        Play("wait 5", "click Play", "click Next", "click Purchase", "click Select");
        // carIndex is zero-based, so Car2 is 1.
        Assert.Equal(1, SingletonManager.instance.carIndex);
        Assert.NotNull(Shown("LevelSelection"));
        Play("click BackToVehicles");
        Assert.NotNull(Shown("VehicleSelection"));
        Play("click BackToMenu");
        Assert.NotNull(Shown("MainMenu"));
    }

    [Fact]
    public void OnlyUnlockedLevelsCanBePlayed()
    {
        PlayerPrefs.SetInt("levelsUnlocked", 4);
        Play("wait 5", "click Play", "click Select");
        // Read before the click, because once the level loads the menu's objects leave
        // Engine.objects; this reference still reads activeSelf.
        var loading = Shown("LevelSelection").GetComponent<LevelSelection>().loading;
        // With four levels unlocked, Level4 is not interactable, so the click only prints that it
        // cannot be pressed.
        Play("click Level4");
        Assert.Equal(1, Scene);
        Play("click Level3");
        Assert.True(loading.activeSelf);
        Assert.Equal(2, Scene);
        Assert.Equal(3, GameManager.instance.levelId);
    }

    [Fact]
    public void LevelStartsFrozenWithItsObjectsCarAndObjective()
    {
        // Unlocking Car2 in prefs lets Select take it without buying.
        PlayerPrefs.SetInt("carsUnlocked2", 1);
        PlayerPrefs.SetInt("levelsUnlocked", 4);
        Play("wait 5", "click Play", "click Next", "click Select", "click Level3");
        Assert.NotNull(Shown("Level3"));
        Assert.NotNull(Shown("WayPoints3"));
        Assert.Null(Shown("Level0"));
        Assert.Equal(Shown("Spawn3").transform.position, Shown("Car2").transform.position);
        Assert.Equal(Shown("Spawn3").transform.eulerAngles, Shown("Car2").transform.eulerAngles);
        // Level 3 is odd and 3 % 3 is 0, so it is a parking time trial.
        Assert.Equal("Park the car on the parking point within the given time", Text("ObjectiveText"));
        Assert.Equal(0.001f, Time.timeScale);
        Play("click OK");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Shown("Objective"));

        // Started directly, without the manager: the level's default id and the first car.
        Engine.Reset();
        SingletonManager.instance = null;
        // The use of Spawn1 and Car1 shows id 1 and the first car; 1 is odd, so the objective is
        // the same time-trial text.
        SceneManager.LoadSceneAsync(2);
        Play("wait 0");
        Assert.Equal(Shown("Spawn1").transform.position, Shown("Car1").transform.position);
        Assert.Equal("Park the car on the parking point within the given time", Text("ObjectiveText"));
    }

    [Fact]
    public void ParkingFillsTheBarAndCompletesTheLevel()
    {
        PlayLevel(0);
        // park plus wait 1 holds the car for 65 frames, about 1 s, and fills half the bar, so a
        // full bar takes about 2 s.
        Play("click OK", "park", "wait 1");
        Assert.InRange(Shown("Parking").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        // One OnTriggerExit empties the bar.
        Play("leave");
        Assert.Equal(0f, Shown("Parking").GetComponent<Image>().fillAmount);
        // After parking again, 1.9 s falls short of a full bar and 0.2 s more passes 2 s.
        Play("park", "wait 1.9");
        Assert.Null(Shown("LevelCompletedMenu"));
        Play("wait 0.2");
        Assert.Equal("Level completed\n50 $ rewarded", Text("LevelCompletedText"));
        // Level 0 pays 50 + 25 × 0 = 50, so 100 coins become 150, and levelsUnlocked goes from 1
        // to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("levelsUnlocked"));
        Assert.Equal(150, PlayerPrefs.GetInt("totalCoins"));
        Assert.Contains("Sound: levelComplete", output.ToString());
    }

    [Fact]
    public void ParkingOnAChasingLevelAsksToStopTheCar()
    {
        PlayLevel(2, 3);
        // Level 2 is a chasing level (2 % 3 == 2), so a full bar asks to stop the car, freezes
        // time and unlocks nothing.
        Play("click OK", "park", "wait 2.1");
        Assert.Equal("Stop the car", Text("ObjectiveText"));
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Null(Shown("LevelCompletedMenu"));
        Assert.Equal(3, PlayerPrefs.GetInt("levelsUnlocked"));
    }

    [Fact]
    public void TheClockFailsTheTimeTrialAtZero()
    {
        PlayLevel(1, 2);
        Play("click OK", "wait 1");
        // Level 1 allows 30 + 10 × 1 = 40 s, and 39 remain after 1 s.
        Assert.Equal("00 : 39", Text("Timer"));
        // 38.9 s more stops just short of 40 s, and 0.2 s more passes it.
        Play("wait 38.9");
        Assert.Null(Shown("GameOverMenu"));
        Play("wait 0.2");
        Assert.Equal("00 : 00", Text("Timer"));
        Assert.NotNull(Shown("GameOverMenu"));
        Assert.Contains("Sound: levelFail", output.ToString());
    }

    [Fact]
    public void TheClockStandsStillWhilePaused()
    {
        PlayLevel(1, 2);
        Play("click OK", "wait 1", "click Pause", "wait 10", "click Resume", "wait 1");
        // The 10 s paused at timeScale 0.001 hardly move the clock, so about 2 s of play leave 38
        // of 40.
        Assert.Equal("00 : 38", Text("Timer"));
    }

    [Fact]
    public void InGameMenusPauseRetryLeaveAndGoOn()
    {
        PlayLevel(0);
        Play("click OK", "click Pause");
        Assert.NotNull(Shown("PauseMenu"));
        Assert.Equal(0.001f, Time.timeScale);
        Play("click Resume");
        Assert.NotNull(Shown("GameMenu"));
        Assert.Equal(1f, Time.timeScale);
        var game = GameManager.instance;
        // Retry reloads scene 2 with a new GameManager on the same level.
        Play("click Pause", "click Retry");
        Assert.NotSame(game, GameManager.instance);
        Assert.Equal((2, 0), (Scene, GameManager.instance.levelId));
        Play("click OK", "park", "wait 2.1", "click Next");
        Assert.Equal((2, 1), (Scene, GameManager.instance.levelId));
        Play("click Pause", "click MainMenu");
        Assert.Equal(1, Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ReplayingALowerLevelUnlocksNothing()
    {
        // Completing level 0 with three levels open leaves the count at 3.
        PlayLevel(0, 3);
        Play("click OK", "park", "wait 2.1");
        Assert.Equal(3, PlayerPrefs.GetInt("levelsUnlocked"));
    }

    [Fact]
    public void TheLastLevelUnlocksNothingAndNextGoesToTheMenu()
    {
        // Level 9 is the last of ten, so completing it keeps 10, and Next leads to the menu scene.
        PlayLevel(9, 10);
        Play("click OK", "park", "wait 2.1");
        Assert.Equal(10, PlayerPrefs.GetInt("levelsUnlocked"));
        Play("click Next");
        Assert.Equal(1, Scene);
    }
}
