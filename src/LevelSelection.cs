/*
 * Level-select panel that enables buttons from saved progress, starts a level by storing its id in
 * SingletonManager and loading scene 2, or goes back to car selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelSelection : MonoBehaviour 
{
    public Button[] levels;
    public GameObject carSelectionPanel;
    public GameObject loading;

	// Use this for initialization
    int levelsUnlocked;
	void Start () 
    {
        
        // GetInt gives 0 when the key is absent, so no button is enabled; with a saved value of 3,
        // buttons 0 to 2 become interactable.
        levelsUnlocked = PlayerPrefs.GetInt("levelsUnlocked");
        for (int i = 0; i < levelsUnlocked; i++)
        {
            levels[i].interactable = true;

        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PlayThisLevel(int levelId)
    {  
        SingletonManager.instance.PlayClick();
        loading.SetActive(true);
        SingletonManager.instance.levelId = levelId;
        SceneManager.LoadSceneAsync(2);
    }

    public void BackToVehicleSelection()
    {
        SingletonManager.instance.PlayClick();
        carSelectionPanel.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
