/*
 * Each time it is enabled, renders the main camera once into a screen-sized texture, copies those
 * pixels into a new image, and shows it on this object's RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class imageRenderTexture : MonoBehaviour
{
	public RenderTexture rt;
	public Texture2D image;
	
	void OnEnable ()
    {
		rt = new RenderTexture(Screen.width, Screen.height, 24);
		rt.Create();
		
		Camera.main.targetTexture = rt;
		Camera.main.Render();
		
		Destroy(image);
		image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		RenderTexture.active = rt;
		image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		image.Apply();

        this.gameObject.GetComponent<RawImage>().texture = image;
        this.gameObject.transform.localScale = new Vector3(Screen.width, Screen.height, 0);
		
		// Resetting these lets later frames draw to the screen again.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		
		Destroy(rt);
	}
}
