/*
 * Shows a scrolling leaderboard under three category tabs, loads more rows as the user drags past
 * either end, and scrolls a fresh list so the player's own row sits near the top. LeaderboardPanel
 * owns the data and must be passed to Init first. A tab change or refreshLeaderboardVars clears
 * the list and sets the fresh-request flag. The panel then delivers rows through
 * onLeaderboardDataLoaded, and Update positions the scroll once loading ends. A player who is not
 * logged in but has a best time gets a locally built placeholder row, slotted in by time. The
 * cached entry objects are capped, and rows are dropped from the far end as pages arrive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class LeaderboardPanelView : MonoBehaviour {
	public static Color LB_ENTRY_BG_LIGHT_BLUE = new Color32(0, 124, 206, 255);
	public static Color LB_ENTRY_DOTS_LIGHT_BLUE = new Color32(0, 118, 198, 255);
	
	public static Color LB_ENTRY_BG_DARK_BLUE = new Color32(0, 109, 181, 255);
	public static Color LB_ENTRY_DOTS_DARK_BLUE = new Color32(0, 101, 169, 255);
	
	public static Color LB_ENTRY_BG_HIGHLIGHTED = new Color32(253, 167, 0, 255);
	public static Color LB_ENTRY_DOTS_HIGHLIGHTED = new Color32(237, 153, 0, 255);
	
	/// <summary>
	/// Rows left above the player's own row when a fresh list is scrolled into place; for example,
	/// an own row at index 7 scrolls to index 5.
	/// </summary>
	public const int NUM_PLAYERS_AHEAD_FOR_SCROLL_OFFSET = 2;
	/// <summary>
	/// Cap on cached entry objects. Once the count passes 50, addLeaderboardEntry destroys one from
	/// the end opposite the insertion.
	/// </summary>
	public const int MAX_NUM_ENTRIES_ONSCREEN = 50;
	/// <summary>
	/// Page size used by requestMoreEntries in both directions.
	/// </summary>
	public const int NUM_ENTRIES_TO_REQUEST_ON_SCROLL = 20;

	public GameObject _LeaderboardEntryPrefab;
	
	public Button _WorldTabBtn;
	public Button _CountryTabBtn;
	public Button _FriendsTabBtn;

    public GameObject _LoginObj;

    public GameObject _TabsBackgroundObj;
	
    public ScrollRect _ScrollRect;
	public GameObject _ScrollContentObj;
	/// <summary>
	/// Entry objects in top-to-bottom order. Index 0 is the row getTopEntryRank reads, and the last
	/// index is the row getBottomEntryRank reads.
	/// </summary>
	private List<GameObject> _EntryObjs;

	public Sprite _GoldReedsSprite;
	public Sprite _SilverReedsSprite;
	public Sprite _BronzeReedsSprite;
	
    public TextMeshProUGUI _NoConnectionText;
	public TextMeshProUGUI _NoScoresText;
    public GameObject _InviteFriendsObj;
    public LoadingWidget _LoadingWidget;

	/// <summary>
	/// Direction of the last page request. It decides whether new rows are inserted at the top and
	/// how the scroll position is restored after a page loads.
	/// </summary>
	private bool _ScrollingUp;
	/// <summary>
	/// True from a reset until Update scrolls to the player's row. While true, rows are appended.
	/// onLeaderboardDataLoaded clears it when the delivered list holds neither the player's row nor
	/// the placeholder, which cancels the auto-scroll.
	/// </summary>
	private bool _FreshLeaderboardRequest;

	/// <summary>
	/// The placeholder row's object, if one was made. It is checked against _EntryObjs to learn
	/// whether it survived trimming.
	/// </summary>
	private GameObject _FakeEntryObj;
	/// <summary>
	/// Set only when the user is not logged in and the panel reports a best time above zero.
	/// </summary>
	private bool _ShowFakeLBRow;

    private LeaderboardPanel _LeaderboardPanel;
	
	/// <summary>
	/// Must run before anything else here, because it creates _EntryObjs, which clearEntries,
	/// Update and the paging code read. It ends by selecting the tab for the panel's stored
	/// category, which resets the list again.
	/// </summary>
	public void Init(LeaderboardPanel leaderboardPanel) {
		_LeaderboardPanel = leaderboardPanel;
		
		_EntryObjs = new List<GameObject>();

		refreshLeaderboardVars();
		
		setNoScoresText(false);
		setNoConnectionText(false);
        setInviteFriends(false);
		
		setLeadeboardCategory();
        _LoginObj.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Destroys every row and resets paging state, so the next data delivery is treated as a fresh
	/// list. It also recomputes whether the placeholder is needed, since login state may have
	/// changed since the last reset.
	/// </summary>
	public void refreshLeaderboardVars() {
		clearEntries();
		
		_FreshLeaderboardRequest = true;
		_ScrollingUp = false;
		
		_ShowFakeLBRow = !(SocialHelper.getInstance().IsLoggedIn()) && _LeaderboardPanel.getBestTimeLB() > 0;
		_FakeEntryObj = null;
	}
	
	public void setNoConnectionText(bool shown) { 
		_NoConnectionText.enabled = shown;
	}

    public void setInviteFriends(bool shown)
    {
        _InviteFriendsObj.SetActive(shown);
    }

    public void setNoScoresText(bool shown)
    {
        _NoScoresText.enabled = shown;
    }
	
	/// <summary>
	/// A selected tab is moved to the tabs background's current sibling index, and an unselected
	/// one to the index before it. Unity UI draws later siblings on top, so this reorders how tabs
	/// overlap the background. Selecting only acts while the tab is still interactable, so
	/// reselecting the current tab changes nothing. Turning off interaction stops the selected tab
	/// from firing again.
	/// </summary>
	private void setTabSelected(Button tabBtn, bool selected) {
		int lastTabIndex = (_TabsBackgroundObj.transform.GetSiblingIndex());
		
		if (selected) {
			if (tabBtn.interactable == true) {
				tabBtn.transform.SetSiblingIndex(lastTabIndex);
				tabBtn.GetComponent<Image>().color = Color.white;
				
				tabBtn.interactable = false;
			}
		}
		else {
			tabBtn.transform.SetSiblingIndex(lastTabIndex - 1);
			tabBtn.GetComponent<Image>().color = Color.grey;
			
			tabBtn.interactable = true;
		}
	}
	
	/// <summary>
	/// Resets before restyling, so rows from the previous category never mix with the new one. Each
	/// of the three tabs is restyled, and only tabBtn is marked selected.
	/// </summary>
	private void tabChanged(Button tabBtn) {
		refreshLeaderboardVars();

		Button[] tabs = { _WorldTabBtn, _CountryTabBtn, _FriendsTabBtn };
		foreach (Button tab in tabs) {
			setTabSelected(tab, tab == tabBtn);
		}
	}
	
	/// <summary>
	/// Maps the panel's stored category to its tab handler; a value outside the three leaves the
	/// tabs as they are. The handlers only restyle tabs and reset the list; no data is requested
	/// here.
	/// </summary>
	public void setLeadeboardCategory() {
		LeaderboardPanel.LeaderboardCategory leaderboardCategory = _LeaderboardPanel.getLeaderboardCategory();
		
		if (leaderboardCategory == LeaderboardPanel.LeaderboardCategory.World) {
			onWorldSelected();
		}
		else if (leaderboardCategory == LeaderboardPanel.LeaderboardCategory.Country) {
			onCountrySelected();
		}
		else if (leaderboardCategory == LeaderboardPanel.LeaderboardCategory.Friends) {
			onFriendsSelected();
		}
	}
	
	// World tab
	public void onWorldSelected() {
		tabChanged(_WorldTabBtn);
	}
	
	// Country tab
	public void onCountrySelected() {
		tabChanged(_CountryTabBtn);
	}
	
	// My Drivers tab
	public void onFriendsSelected() {
		tabChanged(_FriendsTabBtn);
	}
	
	/// <summary>
	/// Walks backwards so RemoveAt never shifts an index still to be visited. DestroyImmediate
	/// removes the object within the same frame.
	/// </summary>
	public void clearEntries() {
		for (int i = _EntryObjs.Count - 1; i >= 0; i--) {
			GameObject.DestroyImmediate(_EntryObjs[i]);
			_EntryObjs.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// One-time scroll to the player's row after a fresh list loads. It stops inertia and forces a
	/// canvas layout so rect positions are current. It then finds the first isMe row (index 0 if
	/// none), backs off two rows, turns that row's position into a content offset, and clamps the
	/// offset so the content cannot scroll past its bottom.
	/// </summary>
	void Update() {
		if (!(_LeaderboardPanel.IsLoading())
			&& _FreshLeaderboardRequest
			&& _EntryObjs.Count > 0
		   ) {
			_ScrollRect.StopMovement();
			Canvas.ForceUpdateCanvases();
			
			int myEntryIndex = 0;
			
			for (int i=0;i<_EntryObjs.Count;i++) {
				LeaderboardEntry lbEntry = _EntryObjs[i].GetComponent<LeaderboardEntry>();
				if (lbEntry.isMe()) {
					myEntryIndex = i;
					break;
				}
			}
			
			myEntryIndex = System.Math.Max(0, myEntryIndex - NUM_PLAYERS_AHEAD_FOR_SCROLL_OFFSET);
			
			RectTransform entryRect = _EntryObjs[myEntryIndex].GetComponent<RectTransform>();
			// Negates the entry's downward anchored position. For example, an entry centred at y =
			// -250 with height 100 gives 200, its top edge when its pivot is centred.
			float yPos = -(entryRect.anchoredPosition.y + entryRect.rect.height / 2);
			
			RectTransform scrollRectTransform = _ScrollRect.GetComponent<RectTransform>();

			// Clamps only when the content is taller than the viewport. For example, content 3000
			// high in an 800 viewport caps the offset at 2200, so the last rows rest at the
			// bottom.
			if (_ScrollRect.content.rect.height > scrollRectTransform.rect.height) {
				yPos = System.Math.Min(yPos, _ScrollRect.content.rect.height - scrollRectTransform.rect.height);
			}
			
			_ScrollRect.content.anchoredPosition = new Vector2(_ScrollRect.content.anchoredPosition.x, yPos);
			
			// Cleared so the jump happens once per fresh list and later drags are left alone.
			_FreshLeaderboardRequest = false;			
		}
	}
	
	
	/// <summary>
	/// Paging is checked only when a drag ends, at the very top (normalized 1) or very bottom
	/// (normalized 0). Upward requires a top rank above 1, and downward requires a bottom rank
	/// below the panel's total.
	/// </summary>
	public void OnScrollDragEnd() {
		if (!(_LeaderboardPanel.IsLoading()) && _EntryObjs.Count > 0) {		// only call request if not already loading and have entries
			if (_ScrollRect.verticalNormalizedPosition >= 1
				&& getTopEntryRank() > 1
				) {	// scrolling up and not #1 rank
				requestMoreEntries(true);
			}
			else if (_ScrollRect.verticalNormalizedPosition <= 0				
				&& getBottomEntryRank() < _LeaderboardPanel.getNumLeaderboardEntriesTotal()
				) {	// scrolling down and not last rank
				requestMoreEntries(false);
			}
		}
	}
	
	/// <summary>
	/// Works out which ranks to fetch. Upward with a top rank of 35: skip max(0, 35-1-20) = 14 and
	/// request min(34-14, 20) = 20, which gives ranks 15 to 34. With a top rank of 8: skip 0 and
	/// request 7, which gives ranks 1 to 7. Downward with a bottom rank of 50: skip 50 and request
	/// 20, which gives ranks 51 to 70. The direction is stored first because
	/// onLeaderboardDataLoaded reads it.
	/// </summary>
	private void requestMoreEntries(bool scrollingUp) {
		_ScrollingUp = scrollingUp;
		
		int numEntriesToSkip;
		int numEntriesToRequest;
				
		if (scrollingUp) {
			int topEntryRank = getTopEntryRank();
			numEntriesToSkip = System.Math.Max(0, topEntryRank - 1 - NUM_ENTRIES_TO_REQUEST_ON_SCROLL);		// get 20 before
			numEntriesToRequest = System.Math.Min(topEntryRank - 1 - numEntriesToSkip, NUM_ENTRIES_TO_REQUEST_ON_SCROLL);
		}
		else {
			numEntriesToSkip = getBottomEntryRank();						// get 20 after
			numEntriesToRequest = NUM_ENTRIES_TO_REQUEST_ON_SCROLL;
		}
			
		_LeaderboardPanel.requestMoreEntries(numEntriesToSkip, numEntriesToRequest);
	}
	
	/// <summary>
	/// True only when a placeholder was made and has not since been trimmed away or cleared.
	/// </summary>
	private bool cachedEntriesContainsFakeLBRow() {
		if (_FakeEntryObj != null) {
			return _EntryObjs.Contains(_FakeEntryObj);
		}
		else {
			return false;
		}
	}
	
	public void onLeaderboardDataLoaded(IEnumerable<LeaderboardRow> data) {
        // Crash fix: Object not set to instance of it
        if (this == null)
        {
            return;
        }
        // Set when the player's row or the placeholder is added. A fresh list without either
        // cancels the auto-scroll.
        bool foundMeOnFreshLBRequest = false;
		// Stays true only while every delivered row passes isMyLeaderboardRow, so it is also true
		// for an empty page.
		bool isCurrentListOfFriends = true;
		
		LeaderboardEntry lbEntry;
		
		// The rank shown for the current row, shifted by one for rows at or after the
		// placeholder's time.
		int rankCount = 0;
		// Count of entry objects added in this call. It also serves as the insertion index when
		// paging upward, which keeps the new page in order above the old rows.
		int dataQuantity = 0;
		
		bool fakeLBRowAlreadyFound = cachedEntriesContainsFakeLBRow();	// if someone logs in and out twice, we have 0 entries but still need to check
		long fakeLBRowTime = _LeaderboardPanel.getBestTimeLB();
		
		// Lower time bound for the placeholder's gap test.
		long previousTime = 0;
		
		// When paging upward the new rows precede the first cached row, so its time bounds the
		// first gap, unless the page starts at rank 1, which nothing precedes; otherwise the last
		// cached row's time does.
		if (!(_FreshLeaderboardRequest) && _ScrollingUp) {
			if (_EntryObjs.Count > 0 && !data.Any(row => row._Rank == 1)) {
				previousTime = _EntryObjs[0].GetComponent<LeaderboardEntry>().getTime();
			}
		}
		else {
			if (_EntryObjs.Count > 0) {
				previousTime = _EntryObjs[_EntryObjs.Count - 1].GetComponent<LeaderboardEntry>().getTime();
			}
		}
		
		foreach (LeaderboardRow lbData in data) {
            if (isCurrentListOfFriends && !(SocialHelper.getInstance().isMyLeaderboardRow(lbData)))
            {
                isCurrentListOfFriends = false;
            }
            rankCount = lbData._Rank;

			// The placeholder goes before the first row whose time is not below the best time, and
			// it takes that row's rank. For example, previous 61000, best 61500, and a row at
			// 62000 with rank 12 give a placeholder at rank 12, and that row is shown as 13. The
			// test treats times as rising with rank.
			if (_ShowFakeLBRow && !fakeLBRowAlreadyFound 
			    && previousTime <= fakeLBRowTime && fakeLBRowTime <= lbData._Time
			    ) {

				LeaderboardRow fakeRowData = new LeaderboardRow();
				fakeRowData._Time = fakeLBRowTime;
				fakeRowData._Rank = rankCount;
				fakeRowData._UserName = MasterText.GetText(128, string.Empty, string.Empty, string.Empty);
				
				addLeaderboardEntry(fakeRowData, fakeRowData._Rank, dataQuantity, true);
				fakeLBRowAlreadyFound = true;
				foundMeOnFreshLBRequest = true;
				dataQuantity++;
			}
			
			// Each real row at or above the best time is shown one rank lower. This includes rows
			// on later pages, where the placeholder is no longer added.
			if (_ShowFakeLBRow && fakeLBRowTime <= lbData._Time) {
				rankCount++;
			}
			
			lbEntry = addLeaderboardEntry(lbData, rankCount, dataQuantity);
			
			if (!(foundMeOnFreshLBRequest) && lbEntry.isMe()) {
				foundMeOnFreshLBRequest = true;
			}
			
			previousTime = lbData._Time;
			dataQuantity++;
		}
		
		// If no delivered row reached the best time and the list now ends at the last rank, the
		// placeholder is appended one rank after the last shown row. An empty board with a total
		// of 0 therefore gives a lone placeholder ranked 1.
		if (_ShowFakeLBRow && !fakeLBRowAlreadyFound && previousTime < fakeLBRowTime && getBottomEntryRank() == _LeaderboardPanel.getNumLeaderboardEntriesTotal()) {
			LeaderboardRow fakeRowData = new LeaderboardRow();
			fakeRowData._Time = fakeLBRowTime;
			fakeRowData._Rank = rankCount + 1;		// last entry
			fakeRowData._UserName = MasterText.GetText(128, string.Empty, string.Empty, string.Empty);
				
			addLeaderboardEntry(fakeRowData, fakeRowData._Rank, dataQuantity, true);
			fakeLBRowAlreadyFound = true;
			foundMeOnFreshLBRequest = true;
			dataQuantity++;
		}
		
		// A fresh list keeps its auto-scroll only if the player's row was found. After a page, the
		// scroll is set so the view stays near the old boundary. For example, 20 rows added upward
		// into 50 gives 1 - 0.4 = 0.6, and 20 added downward gives 0.4.
		if (_FreshLeaderboardRequest) {
			_FreshLeaderboardRequest = _FreshLeaderboardRequest && foundMeOnFreshLBRequest;
		}
		else if (dataQuantity > 0)
            {
                Canvas.ForceUpdateCanvases();
                if (_ScrollingUp)
                {
                    _ScrollRect.verticalNormalizedPosition = 1f - (float)dataQuantity / (float)_EntryObjs.Count;
                }
                else
                {
                    _ScrollRect.verticalNormalizedPosition = (float)dataQuantity / (float)_EntryObjs.Count;
                }
			}
			
		// Logged in on the Friends tab with only the user's own rows (or none) shows the invite
		// prompt. Otherwise the no-scores text shows only for an empty page with no placeholder.
		if (SocialHelper.getInstance().IsLoggedIn() && _LeaderboardPanel.getLeaderboardCategory() == LeaderboardPanel.LeaderboardCategory.Friends && isCurrentListOfFriends)
        {
            setInviteFriends(true);
        }

        else
        {
            setNoScoresText(data.Count() == 0 && !_ShowFakeLBRow);
        }
	}
	
	/// <summary>
	/// Parents the new prefab copy under the content and keeps its local layout values. It records
	/// the copy as the placeholder when flagged. When paging upward it inserts at index and trims
	/// the bottom; otherwise it appends and trims the top. It then fills in the row, wires the
	/// click action to the panel, sets a medal sprite and starts a picture load for the row.
	/// </summary>
	private LeaderboardEntry addLeaderboardEntry(LeaderboardRow lbData, int rank, int index, bool fakeLBRow = false) {
        GameObject newLBEntry = Instantiate(_LeaderboardEntryPrefab) as GameObject;
		newLBEntry.transform.SetParent(_ScrollContentObj.transform, false);
		
		if (fakeLBRow) {
			_FakeEntryObj = newLBEntry;
		}

		if (_FreshLeaderboardRequest == false && _ScrollingUp)
        {
            // scrolling up so insert at the top
            newLBEntry.transform.SetSiblingIndex(index);
            _EntryObjs.Insert(index, newLBEntry);

			if (_EntryObjs.Count > MAX_NUM_ENTRIES_ONSCREEN) {
                // remove bottom
				GameObject.DestroyImmediate(_EntryObjs[_EntryObjs.Count-1]);
                _EntryObjs.RemoveAt(_EntryObjs.Count - 1);
            }
		}
        else
        {
            _EntryObjs.Add(newLBEntry);

            if (_EntryObjs.Count > MAX_NUM_ENTRIES_ONSCREEN)
            {
                // remove top
				GameObject.DestroyImmediate(_EntryObjs[0]);
                _EntryObjs.RemoveAt(0);
            }
        }

		LeaderboardEntry lbEntry = newLBEntry.GetComponent<LeaderboardEntry>();
		lbEntry.fromLeaderboardData(lbData, rank, fakeLBRow);

		lbEntry.setOnRaceClickAction(_LeaderboardPanel.onLBEntrySelected);
					
		// Ranks 1, 2 and 3 get the gold, silver and bronze sprites. Any other rank gets null.
		if (rank == 1) {
			lbEntry.setReedsImg(_GoldReedsSprite);
		}
		else if (rank == 2) {
			lbEntry.setReedsImg(_SilverReedsSprite);
		}
		else if (rank == 3) {
			lbEntry.setReedsImg(_BronzeReedsSprite);
		}
		else {
			lbEntry.setReedsImg(null);
		}
		
	    SocialHelper.LoadPictureFromRow(lbData, lbEntry.onFBImageLoaded);
		
		return lbEntry;
	}

	public void setNoConnection(bool noConnection)
    {
		setNoConnectionText(noConnection);	
	}
	
	/// <summary>
	/// Returns early once the component is destroyed, since Unity's == treats a destroyed object as
	/// null. Starting to load hides every status message and the login prompt. The loading widget
	/// follows the flag in both cases.
	/// </summary>
	public void setLoading(bool loading) {
		if (this == null) {
			return;
		}
		else if (loading) {
			setNoConnection(false);
			setNoScoresText(false);
            setInviteFriends(false);
            ShowSocialLogin(false);
		}

        _LoadingWidget.gameObject.SetActive(loading);
    }
	
	/// <summary>
	/// Requires at least one entry; OnScrollDragEnd checks Count before the paths that call it.
	/// </summary>
	private int getTopEntryRank() {
		return _EntryObjs[0].GetComponent<LeaderboardEntry>().getRank();
	}
	
	/// <summary>
	/// Returns 0 for an empty list, which the placeholder's end-of-board test compares against the
	/// total.
	/// </summary>
	private int getBottomEntryRank() {
		if (_EntryObjs.Count > 0) {
			return _EntryObjs[_EntryObjs.Count - 1].GetComponent<LeaderboardEntry>().getRank();
		}
		else {
			return 0;
		}
	}

    /// <summary>
    /// Unity's bool conversion skips a missing or destroyed login object.
    /// </summary>
    public void ShowSocialLogin(bool active)
    {
        if (_LoginObj)
        {
            _LoginObj.gameObject.SetActive(active);
        }
    }
}
