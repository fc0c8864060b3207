/*
 * Sets up a level scene from per-level data. On wake it takes the chosen level and car from the
 * persistent SingletonManager when one exists, turns on that level's objects and way points, and
 * places the chosen car at the level's start transform. Other scripts read gameStats and the
 * parking flags through the static instance.
 */
using UnityEngine;
[System.Serializable]
public class GameStats
{
    public GameObject level;
    public bool isParkingLevel;
    public GameObject parkingPoints;
    public bool isChasingLevel;
    public GameObject chaseableObject;
    public bool isTimeTrialLevel;
    public float totalTimeForLevel;
    public GameObject wayPoints;
    public int rewardPoints;
}
public class GameManager : MonoBehaviour 
{
    public int levelId = 1;
    public GameStats[] gameStats;
    public Transform[] posForCars;
    public GameObject[] cars;
    GameObject currentCar;
    public string parkingMessage;
    public string stopTheCarMessage;
    public bool isParkingDone;
    void Awake()
    {
        instance = this;

        if(SingletonManager.instance!=null)
        {
            this.levelId=SingletonManager.instance.levelId;
        } 
                                            
        // gameStats and posForCars are indexed directly by levelId, so both arrays need an entry
        // at that index.
        gameStats[levelId].wayPoints.SetActive(true);
        gameStats[levelId].level.SetActive(true);
        
        currentCar = cars[SingletonManager.instance!=null ? SingletonManager.instance.carIndex : 0];
        currentCar.transform.position = posForCars[levelId].position;
        currentCar.transform.eulerAngles = posForCars[levelId].eulerAngles;
        currentCar.SetActive(true);
    }
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  #region
  public static GameManager instance = null;
    #endregion

}
