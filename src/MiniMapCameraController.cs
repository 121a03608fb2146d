/*
 * Draws a minimap through a second camera in a fixed screen corner, following the car vertically
 * and marking the player and two ghosts with sprites. init must run first: it sizes the camera's
 * screen rect, works out the vertical clamp bounds from the level rectangle and creates the three
 * icon objects. manualLateUpdate then moves the camera and icons to the current car and ghost
 * positions from CoreGameController.
 */
using UnityEngine;

public class MiniMapCameraController : MonoBehaviour {
	/// <summary>
	/// These pixel sizes are multiplied by hudScaleFactor in init. CAM_PIXEL_BORDER_WIDTH is not
	/// scaled.
	/// </summary>
	public const float CAM_PIXEL_OFFSET_X = 40f;
	public const float CAM_PIXEL_OFFSET_Y = 100f;
	public const float CAM_PIXEL_HEIGHT = 320f;
	public const float CAM_PIXEL_WIDTH_FALLBACK = 215f;
	public const float CAM_PIXEL_BORDER_WIDTH = 10f;

	private Vector3 _CarPos;
	private SMRect _LevelRect;
	private float _MinX;
	private float _MaxX;
	private float _MinY;
	private float _MaxY;

	private GameObject _YouMiniMapIcon;
	private GameObject _GhostMiniMapIcon;
	private GameObject _GhostMiniMapIcon2;

	public Sprite _YouMiniMapIconSprite;
	public Sprite _GhostMiniMapIconSprite;

	public void init(Sprite minimapSprite, float hudScaleFactor) {
		_LevelRect = CoreGameController.getInstance().getLevelMetadata().getLevelRect();

		Camera thisCam = GetComponent<Camera>();
		
		float xPixOffset, yPixOffset, pixHeight, pixWidth;
		
		xPixOffset = CAM_PIXEL_OFFSET_X * hudScaleFactor;
		yPixOffset = CAM_PIXEL_OFFSET_Y * hudScaleFactor;
		pixHeight = CAM_PIXEL_HEIGHT * hudScaleFactor;

		// The sprite's own width replaces the fallback when a sprite is given. With a scale of 1
		// and no sprite, the width is 215 + 10 = 225 pixels.
		pixWidth = CAM_PIXEL_WIDTH_FALLBACK * hudScaleFactor;
		if (minimapSprite != null) {
			pixWidth = minimapSprite.rect.width * hudScaleFactor;
		}
		pixWidth += CAM_PIXEL_BORDER_WIDTH;
		// Unity's pixelRect starts at the bottom left, so subtracting from Screen.height puts the
		// view's top yPixOffset below the top of the screen. On a 1080-pixel screen at scale 1,
		// the rect's y is 1080 - 100 - 320 = 660.
		thisCam.pixelRect = new Rect(xPixOffset, Screen.height - yPixOffset - pixHeight, pixWidth, pixHeight);

		_MinX = _LevelRect.minX - thisCam.orthographicSize;
		_MaxX = _LevelRect.maxX + thisCam.orthographicSize;
		// The Y bounds are pulled in by orthographicSize, so a camera centred within them shows
		// only the level's height.
		_MinY = _LevelRect.minY + thisCam.orthographicSize;
		_MaxY = _LevelRect.maxY - thisCam.orthographicSize;

		_YouMiniMapIcon = new GameObject("MinimapPlayerIcon");
		SpriteRenderer youSpriteRenderer = _YouMiniMapIcon.AddComponent<SpriteRenderer>();
		youSpriteRenderer.sprite = _YouMiniMapIconSprite;
		// The player icon's sorting order of 2 draws it above the ghost icons at 1 when they
		// overlap.
		youSpriteRenderer.sortingOrder = 2;
		_YouMiniMapIcon.transform.localScale = new Vector3(20, 20, 0);
		_YouMiniMapIcon.layer = PhysicsLayers.MINIMAP;

		_GhostMiniMapIcon = new GameObject("MinimapGhostIcon1");
		SpriteRenderer ghostSpriteRenderer = _GhostMiniMapIcon.AddComponent<SpriteRenderer>();
		ghostSpriteRenderer.sprite = _GhostMiniMapIconSprite;
		ghostSpriteRenderer.sortingOrder = 1;
		_GhostMiniMapIcon.transform.localScale = new Vector3(20, 20, 0);
		_GhostMiniMapIcon.layer = PhysicsLayers.MINIMAP;

		_GhostMiniMapIcon2 = new GameObject("MinimapGhostIcon2");
		ghostSpriteRenderer = _GhostMiniMapIcon2.AddComponent<SpriteRenderer>();
		ghostSpriteRenderer.sprite = _GhostMiniMapIconSprite;
		ghostSpriteRenderer.sortingOrder = 1;
		_GhostMiniMapIcon2.transform.localScale = new Vector3(20, 20, 0);
		_GhostMiniMapIcon2.layer = PhysicsLayers.MINIMAP;

		// This runs last because manualLateUpdate positions the icons, which must already exist.
		resetCamera();
	}

	public void resetCamera() {
		manualLateUpdate();
	}

	public void manualLateUpdate() {
		_CarPos = CoreGameController.getInstance().getCarPosition();
		float y = Mathf.Clamp(_CarPos.y, _MinY, _MaxY);
		// Only Y follows the car. X stays at 0 and the camera keeps its Z.
		transform.position = new Vector3(0, y, transform.position.z);

		updateMiniMapIcons(_CarPos, CoreGameController.getInstance().getGhostPosition(0), CoreGameController.getInstance().getGhostPosition(1));
	}


	private void updateMiniMapIcons(Vector2 youPos, Vector2 ghostPos, Vector2 ghostPos2) {
		// The icons take the raw, unclamped positions. Converting from Vector2 sets their Z to 0.
		_YouMiniMapIcon.transform.position = youPos;
		_GhostMiniMapIcon.transform.position = ghostPos;
		_GhostMiniMapIcon2.transform.position = ghostPos2;
	}
} 
