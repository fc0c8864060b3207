/*
 * Tracks whether the player car sits inside a parkPoint trigger and fills the shared parking gauge
 * while it stays there. When the gauge fills, a plain level ends as completed. A chasing level
 * instead marks parking done, pauses play and shows the stop-the-car objective. It reads level
 * data through GameManager and SingletonManager and drives UIManager, so all three must exist in
 * the scene.
 */
using UnityEngine;
public class PlayerController : MonoBehaviour 
{
    bool isParkingHandled;
    bool isOnParkingPoint;
    GameObject tempParkingObj;
	// Use this for initialization
	void Awake()
    {
        instance = this;
    }
	void OnTriggerStay(Collider col)
    {
        if(col.tag=="parkPoint")
        {
            isOnParkingPoint = true;
            // Keeps the last touched spot so it can be hidden once parking completes.
            tempParkingObj = col.gameObject;
        }
    }
    void OnTriggerExit(Collider col)
    {
        if(col.tag=="parkPoint")
        {
            isOnParkingPoint = false;
            // Clearing isParkingHandled lets completion fire again after leaving and re-entering a spot.
            isParkingHandled = false;
        }
    }
	// Update is called once per frame
	void Update () 
    {
	    if(isOnParkingPoint)
        {
            // fillAmount is clamped to 1, so the exact comparison below can match. At half a unit
            // per second the gauge fills in two seconds of scaled time, for example about 120
            // frames of 0.0167 s each.
            UIManager.instance.parking.fillAmount += Time.deltaTime / 2f;
        }
        else
        {
            UIManager.instance.parking.fillAmount = 0f;
        }

        // isParkingHandled makes this block run only once per stay on the spot.
        if(UIManager.instance.parking.fillAmount ==1f && !isParkingHandled)
        {
            
            isParkingHandled = true;
            
            if(GameManager.instance.gameStats[SingletonManager.instance.levelId].isChasingLevel==false)
            {
                UIManager.instance.LevelCompleted();
                UIManager.instance.parking.gameObject.SetActive(false);
                tempParkingObj.SetActive(false);
                Debug.Log("LevelCompleted");
            }

            else if(GameManager.instance.gameStats[SingletonManager.instance.levelId].isChasingLevel==true)
            {
                Debug.Log("CarParked");
                GameManager.instance.isParkingDone = true;
                UIManager.instance.parking.gameObject.SetActive(false);
                tempParkingObj.SetActive(false);
                // A near-zero time scale acts as a pause until the objective's OK button restores
                // it to 1.
                Time.timeScale = 0.001f;
                UIManager.instance.objective.SetActive(true);
                if (!GameManager.instance.gameStats[SingletonManager.instance.levelId].isTimeTrialLevel)
                {
                    UIManager.instance.objectiveText.text = GameManager.instance.stopTheCarMessage;
                }
                else
                {
                    UIManager.instance.objectiveText.text = GameManager.instance.stopTheCarMessage + " within the given time";
                }

                
            }
            
        }
	}

    #region public static
    public static PlayerController instance = null;
    #endregion
}
