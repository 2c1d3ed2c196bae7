/*
 * Panel with a price label; SetPrice hides the label for zero or negative prices but still writes
 * the formatted text.
 */
using UnityEngine;

using TMPro;

public class UI_SellScreen : MonoBehaviour {

	public GameObject mainContainer;
	public TextMeshProUGUI price;

	public bool Active{
		get{ return mainContainer.activeInHierarchy; }
	}

	public void Hide(){
		mainContainer.SetActive (false);
	}
	
	public void Show(){
		mainContainer.SetActive (true);
	}

	public void SetPrice(int price){
		this.price.gameObject.SetActive (price > 0);
		this.price.text = Definitions.PriceString(price);
	}
}
