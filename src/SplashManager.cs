using UnityEngine;
using UnityEngine.SceneManagement;
public class SplashManager : MonoBehaviour 
{
    public float splashTime = 5f;
    // Use this for initialization
    void Start()
    {
        // Invoke looks the method up by name, so renaming OpenMainMenu stops the splash from
        // advancing.
        Invoke("OpenMainMenu", splashTime);
    }

    void OpenMainMenu()
    {
        ConsoliAds.Instance.ShowBanner(1);//1 means on app start
        SceneManager.LoadSceneAsync(1);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
