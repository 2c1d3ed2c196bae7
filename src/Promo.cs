/*
 * Downloads a comma-separated promo record from url, which carries a platform suffix. Each field
 * is accepted only if it passes a link check, and then replaces a default store link or starts a
 * download of the promo image into two Images. GoPromo logs the click and opens the store link for
 * the current platform.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Promo : MonoBehaviour {

	[SerializeField]
	private Image image;
    [SerializeField]
    private Image menuImage;

    private string promoimageurl;
	public string url = "http://www.examplestudio.example/app/promo.php?a=pixelsurvival2";

	string promourl = "market://details?id=com.examplestudio.civilization2048";
	string iospromourl = "https://itunes.apple.com/app/rebuild-civilization-2048/id1078271757?mt=8";
	string promoid = "0";

	void Awake() {
		if(Application.platform == RuntimePlatform.Android){

		}else if(Application.platform == RuntimePlatform.IPhonePlayer ){
			
			// The suffix is appended directly to the query value, for example a=pixelsurvival2
			// becomes a=pixelsurvival2ios. Android and the OSX editor send the url unchanged.
			url += "ios";//hack to know in which version we launch version
		}else
		if(Application.platform != RuntimePlatform.OSXEditor){
			url += "win";
		}
		StartCoroutine(LoadPromo());
	}

	IEnumerator LoadPromo(){
		WWW hs_get = new WWW(url);
		yield return hs_get;
		
		if(hs_get.error != null){
		}else{
            if(hs_get.text.Length > 0 && hs_get.text != string.Empty){

                // The expected order is id, store link, image link.
                string[] fields = hs_get.text.Split(",".ToCharArray());

                promoid = fields[0];
                // The Android link needs the text in Contains and the market scheme, and any host
                // passes.
                if(fields[1].Contains("examplestudio") && IsLink(fields[1], "market", null)){
                    promourl = fields[1];
                }
                // The iOS link must be https on exactly the host given here.
                if(fields[1].Contains("itunes") && IsLink(fields[1], System.Uri.UriSchemeHttps, "itunes.apple.com")){
                    iospromourl = fields[1];
                }
                // The image may come from any http or https host, and only then is LoadImg
                // started.
                if(IsLink(fields[2], System.Uri.UriSchemeHttps, null) || IsLink(fields[2], System.Uri.UriSchemeHttp, null)){
                    this.promoimageurl = fields[2];

                    StartCoroutine("LoadImg");
                }
            }else{
                yield return null;
            }
		}
	}
    /// <summary>
    /// Trims the link and requires an absolute URI whose scheme equals the argument exactly. A null
    /// host skips the host check, and any other host is compared case-insensitively.
    /// </summary>
    private static bool IsLink(string link, string scheme, string host){
        System.Uri uri;
        if(link == null || !System.Uri.TryCreate(link.Trim(), System.UriKind.Absolute, out uri)) return false;
        if(uri.Scheme != scheme) return false;
        return host == null || string.Equals(uri.Host, host, System.StringComparison.OrdinalIgnoreCase);
    }

    IEnumerator LoadImg(){
        // The initial size comes from the Image rect, but LoadImageIntoTexture resizes the texture
        // to the downloaded image.
        Texture2D texture = new Texture2D((int)image.GetComponent<RectTransform>().rect.width, (int)image.GetComponent<RectTransform>().rect.height);
        WWW www = new WWW (promoimageurl);
        yield return www;
        
        www.LoadImageIntoTexture(texture);
        
        // The sprite spans the whole texture, with its pivot at the bottom-left corner.
        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2());

        image.sprite = sprite;
        menuImage.sprite = sprite;
    }

	public void GoPromo(){
		// promoid stays "0" until a record has been parsed.
		MyAnalytics.LogClick("GameoverPromo_"+promoid, "Click");

		GameController.instance.sound.PlayClick();

		if(Application.platform == RuntimePlatform.Android){
			Application.OpenURL(promourl);

		}else if(Application.platform == RuntimePlatform.IPhonePlayer ){

			Application.OpenURL(iospromourl);

		}else{
			// All other platforms open a fixed store product page.
			Application.OpenURL("ms-windows-store://pdp/?ProductId=9nblggh2k048");
		}
	}
}
