/*
 * Keeps one persistent object across scenes that carries the selected car, level and coin count.
 * It seeds saved progress on first launch and plays the shared UI sound clips. Other scripts reach
 * it through the static instance and set carIndex and levelId before loading a scene.
 */
using UnityEngine;
public class SingletonManager : MonoBehaviour 
{

    #region
    public static SingletonManager instance = null;
    #endregion
    public int carIndex;
    public int levelId;
    public int totalCoins;
    public bool resetPlayerPrefs;
    void Awake()
    {
        // The first copy survives scene loads and later copies are destroyed.
        if(instance==null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        else 
        {
            // Returning here keeps a duplicate from touching saved data or the audio source.
            DestroyImmediate(this.gameObject);
            return;
        }
                                                                    //reseting playerpref data 
        if(resetPlayerPrefs)
        {
            // Wiping before the first-launch check means the defaults below are written again.
            PlayerPrefs.DeleteAll();
        }
        
        if(!PlayerPrefs.HasKey("gamePlayedOnce"))
        {
            PlayerPrefs.SetInt("gamePlayedOnce", 1);
            
            
            //for carsUnloocked
            for(int i = 1; i<7;i++)
            {
               if(i==1) 
                PlayerPrefs.SetInt("carsUnlocked" + i , 1);
               else 
                  PlayerPrefs.SetInt("carsUnlocked" + i , 0);
            }

            PlayerPrefs.SetInt("levelsUnlocked", 1);
            PlayerPrefs.SetInt("totalCoins", 100);

        }
        this.totalCoins = PlayerPrefs.GetInt("totalCoins");

        // The Play methods below use this source, so the object needs an AudioSource component.
        aSource = GetComponent<AudioSource>();
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public AudioClip siren;
    public AudioClip click;
    public AudioClip levelComplete;
    public AudioClip levelFail;
    public AudioClip purchsed;
    public AudioSource aSource;

    public void PlayClick()
    {
        aSource.PlayOneShot(click);
    }

    public void PlayLevelCompleted()
    {
        aSource.PlayOneShot(levelComplete);
    }

    public void PlayLevelFailed()
    {
        aSource.PlayOneShot(levelFail);
    }
    public void PlayPurchaseSound()
    {
        aSource.PlayOneShot(purchsed);
    }
}
