/*
 * ScreenIt fades a white flash in over 0.25 s and out over 0.35 s, and its completion starts the
 * capture when render textures are supported. The capture points the main camera and its child
 * cameras at a RenderTexture and reads the pixels back. It scales the image to 600 px wide,
 * encodes it as PNG, writes the file, and shows it on the gameover screen. ImagePath and ImageData
 * stay null until the first capture.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.IO;

public class TakeScreenShot : MonoBehaviour
{
	private byte[] imageData = null;
	
	[SerializeField]
	GameObject screenshotAdds;

	RenderTexture texture;
	string savedPath;

	int width;
	int height;

	void Start(){
		// Sized once at Start, so later screen size changes are not reflected.
		texture = new RenderTexture(Screen.width, Screen.height, 24);

		width = 600;
		// The aspect ratio is kept, so 1920x1080 gives 600*1080/1920 = 337.5, which rounds to 338.
		height = Mathf.RoundToInt(width * ((float)Screen.height/(float)Screen.width));
	}

	public void RemoveScreenshotAdds()
	{
	}
	
	private void ShowScreenshotAddons()
	{
	}

	public void ScreenIt()
	{
		ShowScreenshotAddons();
		Flash();
		GameController.instance.sound.PlaySfx(Sfx.camera);
	}

	void Flash()
	{
		// Alpha is zeroed before activation so the flash does not pop in at its previous alpha.
		GameController.instance.hud.flash.DOFade (0, 0);
		GameController.instance.hud.flash.gameObject.SetActive(true);
		GameController.instance.hud.flash.DOFade (1.0f, 0.25f).OnComplete(FadeFlash);
	}

	void FadeFlash()
	{
		GameController.instance.hud.flash.DOFade(0, 0.35f).OnComplete(FinishFlash);
	}

	void FinishFlash()
	{
		GameController.instance.hud.flash.gameObject.SetActive(false);
		if(SystemInfo.supportsRenderTextures){
			StartCoroutine(SaveScreenShot());
		}
	}

	public string ImagePath{
		get{
			return savedPath;
		}
	}

	public byte[] ImageData{
		get{
			return imageData;
		}
	}

	IEnumerator SaveScreenShot(){
		yield return new WaitForEndOfFrame();
		Camera.main.targetTexture = texture;
		
		Camera[] cameras = Camera.main.GetComponentsInChildren<Camera>();
		foreach(Camera camera in cameras){
			camera.targetTexture = texture;
		}
		
		// The 0.2 s wait lets the cameras render into the texture before they are detached.
		yield return new WaitForSeconds(0.2f);
		Camera.main.targetTexture = null;
		
		foreach(Camera camera in cameras){
			camera.targetTexture = null;
		}

		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		
		// ReadPixels copies from the active RenderTexture, so this must be set first.
		RenderTexture.active = texture;
		screenTexture.ReadPixels(new Rect(0.0F, 0.0F, Screen.width, Screen.height), 0,0);
		screenTexture.Apply();

		Texture2D resized = ScaleTexture(screenTexture, width, height);
		// The full-size copy is no longer needed, but resized stays alive because the sprite uses
		// it.
		Destroy(screenTexture);

		imageData = resized.EncodeToPNG();
		RenderTexture.active = null;
		texture.DiscardContents();

		// The file name is fixed, so every capture overwrites the previous one.
		savedPath = Path.Combine(Application.persistentDataPath, "screenshot.png");
		
		File.WriteAllBytes(savedPath, imageData);
		
		GameController.instance.hud.gameover.screenshotImage.sprite = Sprite.Create(resized, new Rect(0.0f, 0.0f, resized.width, resized.height), new Vector2(0.5f, 0.5f), 100.0f);
		RemoveScreenshotAdds();
	}

	Texture2D ScaleTexture(Texture2D source,int targetWidth,int targetHeight) {
		Texture2D result = new Texture2D(targetWidth,targetHeight,source.format,true);
		Color[] rpixels = result.GetPixels(0);
		// This simplifies to 1/targetWidth, the UV step per output pixel, which is 1/600 at the
		// width used here.
		float incX = (1.0f/(float)source.width) * ((float)source.width / (float)targetWidth);		
		float incY = (1.0f/(float)source.height) * ((float)source.height / (float)targetHeight);		
		for(int px = 0; px < rpixels.Length; px++) {		
			// px % targetWidth gives the column and px / targetWidth the row, and each output
			// pixel is sampled bilinearly at that UV.
			rpixels[px] = source.GetPixelBilinear(incX*((float)px%(float)targetWidth),incY*Mathf.Floor(px/targetWidth));			
		}		
		result.SetPixels(rpixels,0);
		result.Apply();		
		return result;		
	} 
}
