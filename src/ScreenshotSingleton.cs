/*
 * Renders cameras into one shared 512 by 512 render texture and turns it into a sprite or a PNG.
 * TakeScreenshotObj moves the main camera onto the combined bounds of one or two objects, renders,
 * restores the camera, then draws any overlay camera on top. GetScreenShotSprite must run before
 * WriteScreenshotToFile, since it creates the texture the PNG is encoded from.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class ScreenshotSingleton : MonoBehaviour 
{
	public const float BORDER_MULT = 1.2f;

	public bool _TakingScreenhot;
	public string _LastScreenshotFileName = "";

	private int _ResWidth;
	private int _ResHeight;
	private Texture2D _ScreenShotTexture;
	private RenderTexture _RT;

	/// <summary>
	/// Set by Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	private static ScreenshotSingleton 	INSTANCE;

	public static ScreenshotSingleton GetInstance() 
	{
		if (INSTANCE == null) 
		{
			throw new UnityException("Screenshot Singleton not added to scene");
		}
		
		return INSTANCE;
	}
	
	public void Awake() 
	{
		INSTANCE = this;
		InitRenderTexture();
	}

	private void InitRenderTexture () 
	{
		// Created once with a 24-bit depth buffer; later calls keep the existing texture.
		if(_RT == null)
		{
			_ResWidth = 512;
			_ResHeight = 512;
			_RT = new RenderTexture(_ResWidth, _ResHeight, 24);
		}
	}

	public Vector3 GetCameraPos(Camera cam, GameObject target1, GameObject target2)
	{
		Bounds bounds = GetTargetBounds(target1);

		if(target2 != null)
		{
			Bounds bounds2 = GetTargetBounds(target2);
			bounds.Encapsulate(bounds2);
		}

		float camZ = cam.transform.position.z;

		Vector3 newCamPos = bounds.center;
		// Keeps the camera's own depth so only x and y move to the bounds centre.
		newCamPos.z = camZ;
		return newCamPos;
	}

	public float GetCameraOrthoSize(GameObject target1, GameObject target2, float minOrthoSize)
	{
		Bounds bounds = GetTargetBounds(target1);
		
		if(target2 != null)
		{
			Bounds bounds2 = GetTargetBounds(target2);
			bounds.Encapsulate(bounds2);
		}

		float size = bounds.extents.x;
		float height = bounds.extents.y;

		// Example: a half-width of 5 and a half-height of 3 give 6 after the 1.2 border; a minimum
		// of 8 would win instead.
		return Mathf.Max(minOrthoSize, Mathf.Max(size, height) * BORDER_MULT);
	}

	public void TakeScreenshot(Camera cam, bool toggleEnabled = false)
	{
		// Lets a disabled camera, such as an overlay, render once and then be disabled again.
		if(toggleEnabled)
		{
			cam.enabled = true;
		}

		cam.targetTexture = _RT;
		cam.Render();
		// Detaching right after Render sends the camera's output back to the screen, while the
		// texture keeps the frame.
		cam.targetTexture = null;

		if(toggleEnabled)
		{
			cam.enabled = false;
		}
	}

	public void TakeScreenshotObj(GameObject s1, GameObject s2, float minOrthoSize, Camera mainCamera, Camera overlayCamera = null)
	{
		if(mainCamera != null)
		{
			Vector3 currentCamPos = mainCamera.transform.position;
			float currentZoom = mainCamera.orthographicSize;

			mainCamera.transform.position = GetCameraPos(mainCamera, s1, s2);
			mainCamera.orthographicSize = GetCameraOrthoSize(s1, s2, minOrthoSize);
	
			// The camera controller receives the framed position before rendering.
			CoreGameController.getInstance()._CameraController.setCameraBoundedPos(mainCamera.transform.position);

			TakeScreenshot(mainCamera);

			mainCamera.transform.position = currentCamPos;
			mainCamera.orthographicSize = currentZoom;
		}

		if(overlayCamera != null)
		{		
			// The overlay renders into the same texture after the main camera, drawing over it.
			TakeScreenshot(overlayCamera, true);
		}

		RenderTexture.active = null;
	}

	public IEnumerator TakeScreenShotWithDelayObj(GameObject s1, GameObject s2, Camera mainCamera, Camera overlayCamera, float delay, float minOrthoSize)
	{
		// The flag drops a request while another is pending; finally clears it even if the capture
		// throws.
		if(!_TakingScreenhot)
		{
			_TakingScreenhot = true;

			if (delay != 0) 
			{
				yield return new WaitForSeconds (delay);
			}
			
			// The capture happens at end of frame, after the optional delay.
			yield return new WaitForEndOfFrame ();
			try
			{
				TakeScreenshotObj(s1, s2, minOrthoSize, mainCamera, overlayCamera);
			}
			finally
			{
				_TakingScreenhot = false;
			}
		}
	}

	public Sprite GetScreenShotSprite()
	{
		RenderTexture.active = _RT;
		
		// A new texture is made on each call and kept for WriteScreenshotToFile.
		_ScreenShotTexture = new Texture2D(_ResWidth, _ResHeight, TextureFormat.RGB24, false);
		_ScreenShotTexture.ReadPixels(new Rect(0, 0, _ResWidth, _ResHeight), 0, 0);
		_ScreenShotTexture.Apply();

		Sprite screenshotSprite = Sprite.Create(_ScreenShotTexture, new Rect(0, 0, _ResWidth, _ResHeight), new Vector2(0.5f, 0.5f), 100);

		RenderTexture.active = null;

		return screenshotSprite;
	}

	public string WriteScreenshotToFile() 
	{
		byte[] bytes = _ScreenShotTexture.EncodeToPNG();
		
		_LastScreenshotFileName = GetScreenShotName(_ResWidth, _ResHeight);
		System.IO.File.WriteAllBytes(_LastScreenshotFileName, bytes);
		Debug.Log(string.Format("Took screenshot to: {0}", _LastScreenshotFileName));

		return _LastScreenshotFileName;
	}

	// Create a unique filename using a dot net date stamp	
	public static string GetScreenShotName(int width, int height) 
	{
		// The path is under persistentDataPath with the size and a timestamp to the second.
		return string.Format("{0}/freeracing_{1}_{2}_{3}.png", Application.persistentDataPath, width, height, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public Bounds GetTargetBounds(GameObject obj)
	{
		Renderer r = obj.GetComponent<Renderer>();
		if(r != null)
		{
			return r.bounds;
		}

		// Objects without a Renderer get a 2 by 2 box at their x and y, with z 0.
		return new Bounds(new Vector3(obj.transform.position.x, obj.transform.position.y), new Vector3(2, 2));
	}
}
