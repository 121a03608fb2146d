/*
 * Fills one leaderboard row widget from a LeaderboardRow. fromLeaderboardData stores the row and
 * the fake-row flag, then writes the rank, time and name. If the row belongs to the local player,
 * it then replaces the rank's stripe colours with highlight colours. The race button callback,
 * isMe, getRank and getTime all read the stored row later, so fromLeaderboardData must run before
 * any of them.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour {
	private LeaderboardRow _row;

	public Image _BgImg;
	public Image _DotsImg;

	public Image _PicImg;
	public Image _ReedsImg;

	public TextMeshProUGUI _RankText;
	public TextMeshProUGUI _NameText;
	public TextMeshProUGUI _TimeText;

	public Button _RaceBtn;

	private bool _IsFakeLBRow;
    public delegate void OnRaceClickDelegate(LeaderboardRow row, bool isFakeLBRow);

    /// <summary>
    /// Clearing earlier listeners keeps a reused entry from firing several delegates per click. The
    /// lambda reads _row and _IsFakeLBRow when clicked, so it reports whatever the last
    /// fromLeaderboardData stored.
    /// </summary>
    public void setOnRaceClickAction(OnRaceClickDelegate del) {
		if (_RaceBtn != null) {
            _RaceBtn.onClick.RemoveAllListeners();
			_RaceBtn.onClick.AddListener(() => { del(_row, _IsFakeLBRow); });
		}
    }

	public void fromLeaderboardData(LeaderboardRow data, int rank, bool fakeLBRow = false) {
		_row = data;
		_IsFakeLBRow = fakeLBRow;

		setRank(rank);
		setTime(data._Time);
		setName(data._UserName);

		// This runs after setRank so the highlight colours overwrite the even/odd stripe colours.
		if (isMe()) {
			setHighlighted();
		}
	}

	public bool isMe() {
		// A fake row counts as the player's own without asking SocialHelper.
		return _IsFakeLBRow || SocialHelper.getInstance().isMyLeaderboardRow(_row);
	}

	public void setName(string name) {
		_NameText.text = name;
	}

	public void setTime(float time) {
		// Reads the stored row's time in thousandths and shows it as seconds with two decimals, so
		// 9500 becomes "09.50".
		_TimeText.text = (_row._Time / 1000f).ToString("00.00");
	}

	public void setPic(Sprite pic) {
		_PicImg.sprite = pic;
	}

    public void onFBImageLoaded(Texture2D texture) {
		if (_PicImg != null) {
			_PicImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
    }

	public void setRank(int rank) {
		_RankText.text = rank.ToString();
		// Even ranks get dark blue and odd ranks light blue, which alternates the stripes down the
		// list.
		if (rank % 2 == 0) {
			_BgImg.color = LeaderboardPanelView.LB_ENTRY_BG_DARK_BLUE;
			_DotsImg.color = LeaderboardPanelView.LB_ENTRY_DOTS_DARK_BLUE;
		}
		else {
			_BgImg.color = LeaderboardPanelView.LB_ENTRY_BG_LIGHT_BLUE;
			_DotsImg.color = LeaderboardPanelView.LB_ENTRY_DOTS_LIGHT_BLUE;
		}
	}

	public void setReedsImg(Sprite sprite) {
		_ReedsImg.sprite = sprite;
		// A null sprite hides the image instead of showing an empty one.
		_ReedsImg.enabled = (sprite != null);
	}



	public void setHighlighted() {
		_BgImg.color = LeaderboardPanelView.LB_ENTRY_BG_HIGHLIGHTED;
		_DotsImg.color = LeaderboardPanelView.LB_ENTRY_DOTS_HIGHLIGHTED;
	}



	/// <summary>
	/// Returns the rank stored in the row data, not the number passed to setRank.
	/// </summary>
	public int getRank() {
		return _row._Rank;
	}
	public long getTime() {
		return _row._Time;
	}


}
