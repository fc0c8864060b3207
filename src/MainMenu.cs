/*
 * Main menu buttons that show an interstitial ad on start, swap to the vehicle selection panel,
 * and open the more-games and rate pages whose addresses come from the ad service.
 */
using UnityEngine;
public class MainMenu : MonoBehaviour 
{
    public GameObject vehicleSelctionPanel;
	// Use this for initialization
	void Start () {
        ConsoliAds.Instance.ShowInterstitial(1);//1 means on app start
	}

    public void GotoCarSelection()
    {
        vehicleSelctionPanel.SetActive(true);
        this.gameObject.SetActive(false);
        SingletonManager.instance.PlayClick();
    }
    public void MoreGame()
    {
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }
    public void RateUs()
    {
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }
}
