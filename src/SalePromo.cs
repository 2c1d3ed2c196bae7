using UnityEngine;
using System;

public class SalePromo : MonoBehaviour
{
	string productId;
	public TMPro.TextMeshProUGUI text;

	double endTime;
	double hourLeft;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void Init(int coins, string price, string productId){
		endTime = PlayerPrefs.GetFloat("promosale", 0f);
		if(endTime == 0){
			endTime = Helpers.ConvertToUnixTimestamp(DateTime.UtcNow.AddDays(3));
			PlayerPrefs.SetFloat("promosale", (float)endTime);
		}

		hourLeft = endTime - Helpers.GetTimeStamp();

		if(hourLeft < 0){
			return;
		}

		hourLeft = Mathf.Floor((float)(hourLeft / 3600));

		this.productId = productId;

		text.text = GameController.instance.lang.Translate(Definitions.kDealIap)
			.Replace("%s", price).Replace("%t", hourLeft.ToString()).Replace("%c", Definitions.GemPrice(coins));
		#if UNITY_XBOX
			bool isXbox = true;
			#elif UNITY_XBOXONE
			bool isXbox = true;
			#else
			bool isXbox = false;
			#endif

			
			if(!isXbox && !GameController.ALPHA){
			gameObject.SetActive(true);
		}
	}

	public void Hide(){
		gameObject.SetActive(false);
		PlayerPrefs.SetFloat("promosale", (float)Helpers.GetTimeStamp());
	}

	public void Buy(){
		GameController.instance.pppp.BuyProductID(productId);
	}
}
