/*
 * Refreshes the world, country and friends rank labels every frame from static leaderboard rows
 * held by LeaderboardPanel. It uses the level, car tier and category stored by
 * PostDataPreViewInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour 
{
	public Text _WorldPosition;
	public Text _WorldPositionIncrease;
	public Text _WorldPositionPercent;

	public Text _CountryPosition;
	public Text _CountryPositionIncrease;
	public Text _CountryPositionPercent;

	public Text _FriendsPosition;
	public Text _FriendsPositionIncrease;
	public Text _FriendsPositionPercent;

	private string _LevelId;
	private	int _CarTier;
	LeaderboardPanel.LeaderboardCategory _LeaderboardCategory;

	public void PostDataPreViewInit (string levelId, int carTier, LeaderboardPanel.LeaderboardCategory leaderboardCategory)
	{
		_LevelId = levelId;
		_CarTier = carTier;
		_LeaderboardCategory = leaderboardCategory;
	}
	
	/// <summary>
	/// Ranks show only when the current row belongs to this panel's level; otherwise every rank and
	/// change label shows a dash.
	/// </summary>
	private void Update()
	{
		//Position
		if(LeaderboardPanel._CurrentPlayerRow != null && _LevelId == LeaderboardPanel._CurrentPlayerRowLevelId)
		{
			_WorldPosition.text = LeaderboardPanel._CurrentPlayerRow._Rank.ToString();
			_CountryPosition.text = LeaderboardPanel._CurrentPlayerRow._Rank.ToString();
			_FriendsPosition.text = LeaderboardPanel._CurrentPlayerRow._Rank.ToString();
			if(LeaderboardPanel._PreviousPlayerRow != null)
			{
				// The change is the current rank minus the previous one, so 12 after 15 shows -3.
				_WorldPositionIncrease.text = (LeaderboardPanel._CurrentPlayerRow._Rank - LeaderboardPanel._PreviousPlayerRow._Rank).ToString();
				_CountryPositionIncrease.text = (LeaderboardPanel._CurrentPlayerRow._Rank - LeaderboardPanel._PreviousPlayerRow._Rank).ToString();
				_FriendsPositionIncrease.text = (LeaderboardPanel._CurrentPlayerRow._Rank - LeaderboardPanel._PreviousPlayerRow._Rank).ToString();
			}
			else
			{
				_WorldPositionIncrease.text = "-";
				_CountryPositionIncrease.text = "-";
				_FriendsPositionIncrease.text = "-";
			}
		}
		else
		{
			_WorldPosition.text = "-";
			_CountryPosition.text = "-";
			_FriendsPosition.text = "-";
			_WorldPositionIncrease.text = "-";
			_CountryPositionIncrease.text = "-";
			_FriendsPositionIncrease.text = "-";
		}

		//Percent
		int percentValue = Singleton<LeaderboardController>.Instance.GetCount(_LevelId, _CarTier, _LeaderboardCategory == LeaderboardPanel.LeaderboardCategory.Country, _LeaderboardCategory == LeaderboardPanel.LeaderboardCategory.Friends);
		
		// The count from LeaderboardController is shown as is with a percent sign. World passes
		// both category flags as false, while Country and Friends each set one.
		_WorldPositionPercent.text = percentValue.ToString() + "%";
		_CountryPositionPercent.text = percentValue.ToString() + "%";
		_FriendsPositionPercent.text = percentValue.ToString() + "%";
	}
}
