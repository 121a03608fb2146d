/*
 * One results row: sets the name, time and picture, and recolors its background and dots with the
 * leaderboard's highlight colors for the player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ResultsEntry : MonoBehaviour
{
	public Image 				_BgImg;
	public Image 				_DotsImg;
	public Image				_PicImg;
	public TextMeshProUGUI 		_NameText;
	public TextMeshProUGUI 		_TimeText;

	public void setName(string name)
	{
		_NameText.text = name;
	}

	public void setTime(float time)
	{
		// Shows a two-digit integer part and two decimals, so 5.3 becomes 05.30.
		_TimeText.text = time.ToString ("00.00");	
	}

	public void setPic(Sprite pic)
	{
		_PicImg.sprite = pic;
	}

	public void onImageLoaded(Texture2D texture)
	{
        if(_PicImg != null)
        {
            _PicImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
	}

	public void setHighlighted()
	{
		_BgImg.color = LeaderboardPanelView.LB_ENTRY_BG_HIGHLIGHTED;
		_DotsImg.color = LeaderboardPanelView.LB_ENTRY_DOTS_HIGHLIGHTED;
	}
}
