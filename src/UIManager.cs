/*
 * Runs the in-level interface: it shows the level objective, counts down time-trial levels, and
 * handles pause, resume, retry, next level, completion and failure. Play is paused by setting
 * Time.timeScale to 0.001 and resumed by setting it to 1, and the countdown only advances while
 * the scale is exactly 1. Completion is triggered from PlayerController and saves unlocks and
 * coins to PlayerPrefs. Failure comes from the countdown and only shows the game over menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public static UIManager instance = null;

    [Header("MenuS")]
    public GameObject gameMenu;
    public GameObject pauseMenu;
    public GameObject gameOverMenu;
    public GameObject levelCompletedMenu;
    public GameObject objective;
    public GameObject loading;
    public GameObject timerPanel;

    public Image parking;
    public Text timer;
    public Text objectiveText;
    public int availableTime;
    string remainingTime;
    int seconds, minutes;
    public Text levelCompletedText;
    public static int gameTime;


    void Awake() 
    {
        instance = this;
    }

    void Start() {
        // The level starts paused until OkObjective closes the objective panel.
        Time.timeScale = 0.001f;
        if (!GameManager.instance.gameStats[GameManager.instance.levelId].isTimeTrialLevel)
        {
            timerPanel.SetActive(false);
        }
        else
        {
            // The fractional part of the level time is dropped.
            availableTime = (int)GameManager.instance.gameStats[GameManager.instance.levelId].totalTimeForLevel;
        }


        if (GameManager.instance.gameStats[GameManager.instance.levelId].isParkingLevel)
        {
            objective.SetActive(true);
            if (!GameManager.instance.gameStats[GameManager.instance.levelId].isTimeTrialLevel)
            {
                objectiveText.text = GameManager.instance.parkingMessage;
            }
            else
            {
                objectiveText.text = GameManager.instance.parkingMessage + " within the given time";
            }

        }



        else if (GameManager.instance.gameStats[GameManager.instance.levelId].isChasingLevel)
        {
            objective.SetActive(true);
            if (!GameManager.instance.gameStats[GameManager.instance.levelId].isTimeTrialLevel)
            {
                objectiveText.text = GameManager.instance.stopTheCarMessage;
            }
            else
            {
                objectiveText.text = GameManager.instance.stopTheCarMessage + " within the given time";
            }


        }
    }

    void Update() 
    {
        if(Time.timeScale==1)
        {
            if (GameManager.instance.gameStats[SingletonManager.instance.levelId].isTimeTrialLevel)
                manageClock();
        }
        
    }

    private void manageClock()
    {
        gameTime = (int)(availableTime - Time.timeSinceLevelLoad);
        // Rounding up keeps 00 : 01 on screen until the last second ends. With 90 s available and
        // 29.4 s elapsed, 60.6 rounds to 61 and shows as 01 : 01, while gameTime truncates to 60.
        seconds = Mathf.CeilToInt(availableTime - Time.timeSinceLevelLoad) % 60;
        minutes = Mathf.CeilToInt(availableTime - Time.timeSinceLevelLoad) / 60;
        remainingTime = string.Format("{0:00} : {1:00}", minutes, seconds);
        timer.text = remainingTime;
        if (seconds == 0 && minutes == 0)
        {
            // LevelFailed drops the time scale below 1, so Update stops calling this method after
            // the first failure.
            LevelFailed();
        }


    }

    public void PaueeGame() {
        Time.timeScale = 0.001f;
        gameMenu.SetActive(false);
        pauseMenu.SetActive(true);
        SingletonManager.instance.PlayClick();
        ConsoliAds.Instance.ShowInterstitial(3);
    }

    public void ResumeGame() {
        Time.timeScale = 1f;
        gameMenu.SetActive(true);
        pauseMenu.SetActive(false);
        SingletonManager.instance.PlayClick();
    }

    public void Retry() {
        loading.SetActive(true);
        // Time.timeScale is not reset by loading a scene, so it is restored to 1 here after the
        // paused state.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1f;
        SingletonManager.instance.PlayClick();
    }

    public void MainMenu() { 
        loading.SetActive(true);
        SceneManager.LoadSceneAsync(1);
        Time.timeScale = 1f;
        SingletonManager.instance.PlayClick();
    }

    public void NextLevel()
    {
        // Level id 9 is treated as the last level; from there the button returns to the main menu.
        if (SingletonManager.instance.levelId != 9)
        {
            loading.SetActive(true);
            SingletonManager.instance.levelId += 1;

            // Reloading the same scene lets GameManager.Awake pick up the incremented levelId.
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
            Time.timeScale = 1f;
            SingletonManager.instance.PlayClick();
        }
        else
        {
            this.MainMenu();
        }
    }

    public void LevelCompleted() {
        // Unlocks the next level only when the finished one is the highest unlocked. With
        // levelsUnlocked 3, finishing level 2 raises it to 4, while replaying level 0 changes
        // nothing.
        if (SingletonManager.instance.levelId != 9 && SingletonManager.instance.levelId +1 == PlayerPrefs.GetInt("levelsUnlocked"))
        {

            PlayerPrefs.SetInt("levelsUnlocked", PlayerPrefs.GetInt("levelsUnlocked") + 1);
        }
        ConsoliAds.Instance.ShowInterstitial(2);
        SingletonManager.instance.PlayLevelCompleted();
        Time.timeScale = 0.001f;
        gameMenu.SetActive(false);
        levelCompletedMenu.SetActive(true);
        // The reward is added to the in-memory total and saved right away, so it survives quitting
        // from the completed menu.
        SingletonManager.instance.totalCoins += GameManager.instance.gameStats[SingletonManager.instance.levelId].rewardPoints;
        PlayerPrefs.SetInt("totalCoins", SingletonManager.instance.totalCoins);
        // The text is appended to, not replaced, so it keeps whatever the inspector set.
        levelCompletedText.text += "\n" + GameManager.instance.gameStats[SingletonManager.instance.levelId].rewardPoints + " $ rewarded";
        
    }

    public void LevelFailed() 
    {
        ConsoliAds.Instance.ShowInterstitial(2);
        Time.timeScale = 0.001f;
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(true);
        SingletonManager.instance.PlayLevelFailed();
    }

    public void OkObjective()
    {
        SingletonManager.instance.PlayClick();
        Time.timeScale = 1f;
        objective.SetActive(false); 
    }

}
