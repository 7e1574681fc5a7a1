using UnityEngine;
using System.IO;

/// <summary>
/// Used for taking screenshot at runtime
/// </summary>
public class CaptureScreenShot : MonoBehaviour 
{
	/// <summary>
	/// OnPostRender is called after a camera finishes rendering the scene.
	/// </summary>
	void OnPostRender()
	{
		// One capture per request: the flag is cleared once the files are written.
		if (Globals.CaptureScreenShot)
		{
			var tempTexture = new Texture2D(Screen.width, Screen.height);
			// ReadPixels copies from the active render target. That target holds the finished
			// frame only after the camera has rendered, which is why this runs in OnPostRender.
			tempTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tempTexture.Apply();
			File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png", tempTexture.EncodeToPNG());
			
			byte[] _bytes = tempTexture.EncodeToPNG();
			Texture2D screenShotTexture = new Texture2D(200, 200);
			// LoadImage resizes the texture to the PNG's size, so the 200x200 size does not
			// survive.
			screenShotTexture.LoadImage(_bytes);	
			File.WriteAllBytes(Application.persistentDataPath + "/Screenshot1.png", screenShotTexture.EncodeToPNG());

			Globals.CaptureScreenShot = false;
		}
	}
}
