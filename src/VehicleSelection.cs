/*
 * Drives a vehicle picker screen that shows one vehicle object at a time, chosen by a private
 * index that Next and Back move within the array bounds. Each move refreshes the price label, the
 * four stat sliders and whether the purchase or the select button is visible. Ownership is read
 * from PlayerPrefs keys built from the index plus one. PurchaseCar deducts coins from
 * SingletonManager, saves the new balance and the unlock flag, then swaps the buttons, while
 * Select hands the index to SingletonManager and switches to the level panel. The price and stat
 * arrays must be at least as long as vehicles, since the same index reads them all.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelection : MonoBehaviour {

	public GameObject[] vehicles;
	public GameObject levelSelectionPanel;
	public GameObject selectBtn;
	public GameObject purchaseBtn;
	public GameObject mainMenu;
	public Text coins;
	public Text carPriceLabel;
	public Text carPurchasePopup;
	public Slider speed;
	public Slider strenght;
	public Slider handling;
	public Slider acceleration;
	public float[] speedValues;
	public float[] strenghtValues;
	public float[] handlingValues;
	public float[] accelerationValues;
	public int[] carPrice;
	/// <summary>
	/// Starts at 0, so Start shows the first vehicle, and it stays between 0 and vehicles.Length -
	/// 1.
	/// </summary>
	private int index;
	public string successText = "Vehicle puchased sucessfully";
	public string notEnoughCoinsText = "Not Enough coins";
	
	void Start () {
		// Only the purchase button is hidden here, so the first vehicle is offered as selectable
		// without checking its unlock key.
		purchaseBtn.SetActive(false);

		for (int i =0; i < vehicles.Length; i++) {
			if(i == 0)
			{
				vehicles[i].SetActive(true);
			}
			else
			{
				vehicles[i].SetActive(false);
			}
		}
		carPriceLabel.text = "$ "+ carPrice[index];
		speed.value = speedValues[index];
		strenght.value = strenghtValues[index];
		acceleration.value = accelerationValues[index];
		handling.value = handlingValues[index];
		
	}
	
	public void Next(){
		SingletonManager.instance.PlayClick();
		// At the last vehicle the index stays put, so pressing Next again just redraws the same
		// car.
		if (index < vehicles.Length - 1) {
			index ++;	
		}
		foreach (GameObject  item in vehicles) {
			item.SetActive(false);
			
		}
		
		vehicles [index].SetActive (true);	
		// Car index 2 reads the key "carsUnlocked3", as SingletonManager seeds it and PurchaseCar
		// writes it.
		if( PlayerPrefs.GetInt("carsUnlocked" + (index + 1)) == 1)
		{
			purchaseBtn.SetActive(false);
			selectBtn.SetActive(true);
		}else{
			purchaseBtn.SetActive(true);
			selectBtn.SetActive(false);
		}
		
		
		carPriceLabel.text = "$ "+ carPrice[index];
		speed.value = speedValues[index];
		strenght.value = strenghtValues[index];
		acceleration.value = accelerationValues[index];
		handling.value = handlingValues[index];
		
	}
	public void Back(){
		SingletonManager.instance.PlayClick();
		if (index > 0) {
			index --;	
		}
		foreach (GameObject  item in vehicles) {
			item.SetActive(false);
			
		}
		
		vehicles[index].SetActive(true);
		if( PlayerPrefs.GetInt("carsUnlocked" + (index + 1)) == 1)
		{
			purchaseBtn.SetActive(false);
			selectBtn.SetActive(true);
		}
		
		else if(carPrice[index] != 0){
			purchaseBtn.SetActive(true);
			selectBtn.SetActive(false);
		}
		else{
			purchaseBtn.SetActive(false);
			selectBtn.SetActive(true);
		}
		
		carPriceLabel.text = "$ "+ carPrice[index];
		speed.value = speedValues[index];
		strenght.value = strenghtValues[index];
		acceleration.value = accelerationValues[index];
		handling.value = handlingValues[index];
	}
	public void Select()
	{
		SingletonManager.instance.PlayClick();
		SingletonManager.instance.carIndex = index;
		
		levelSelectionPanel.SetActive(true);
		this.gameObject.SetActive(false);
		
	}
	public void PurchaseCar()
	{
		SingletonManager.instance.PlayClick();
		// An equal balance is enough: with 500 coins and a price of 500, the purchase succeeds and
		// leaves 0.
		if(SingletonManager.instance.totalCoins >= carPrice[index])
		{
			SingletonManager.instance.totalCoins -= carPrice[index];
			
			PlayerPrefs.SetInt("totalCoins", SingletonManager.instance.totalCoins);
			PlayerPrefs.SetInt("carsUnlocked" + (index + 1), 1);

			carPurchasePopup.text = successText;
			carPurchasePopup.gameObject.SetActive(true);
			
			purchaseBtn.SetActive(false);
			selectBtn.SetActive(true);
			SingletonManager.instance.PlayPurchaseSound();
		}

		else
		{
			
			carPurchasePopup.text = notEnoughCoinsText;
			carPurchasePopup.gameObject.SetActive(true);
			Debug.Log("Not Enough Coins");
		}
	}
	public void BackToMainMenu()
	{
		SingletonManager.instance.PlayClick();
		this.gameObject.SetActive(false);
		mainMenu.SetActive(true);
	}
	void Update () {
		// Refreshed every frame, so the label follows coin changes made elsewhere through
		// SingletonManager.
		coins.text = SingletonManager.instance.totalCoins.ToString();

	}
}
