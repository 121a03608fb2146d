/*
 * Serializable record linking a skin id and name to its straight, left and right sprites.
 */
using UnityEngine;

[System.Serializable]
public class SkinData 
{
    public CarConfig.SkinIds _SkinId;
    public string _SkinName;
    public Sprite _StraightSprite;
    public Sprite _LeftSprite;
    public Sprite _RightSprite;
}
