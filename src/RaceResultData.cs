/*
 * Holds one racer's result row, namely name, time, ghost type, ghost car tier and picture, as
 * serializable data read by the results screen.
 */
using System;
using UnityEngine;


[System.Serializable]
public class RaceResultData
{
	public string _Name;
	public float _Time;
	public GhostController.GhostType _GhostType;
	public int _GhostCarTier;
	public Sprite _PicImg;

	public RaceResultData(string name, float time, GhostController.GhostType ghostType, int ghostCarTier, Sprite sprite)
	{
		_Name = name;
		_Time = time;
		_GhostType = ghostType;
		_GhostCarTier = ghostCarTier;
		_PicImg = sprite;
	}

	public void setSprite(Sprite pic)
	{
		_PicImg = pic;
	}

	public void onImageLoaded(Texture2D texture)
	{
        // Only an existing sprite is replaced; when none is set, the loaded texture is ignored.
        if(_PicImg != null)
        {
            _PicImg = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
	}
}
