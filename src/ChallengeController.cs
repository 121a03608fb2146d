/*
 * Picks one leaderboard row to race against on a level and hands it, with the level id, to a
 * callback kept in a field. A logged-in player first gets a friends query around their entry with
 * a widened time window. If that gives no usable row, a global around-me query runs with the
 * original window. A player who is not logged in gets a global query around their best time
 * instead. Each query runs under a timeout that feeds null data into the same handler, and a new
 * request replaces the stored callback, level and timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ChallengeController : Singleton<ChallengeController>
{
	public delegate void OnLeaderboardRowLoadedDelegate(LeaderboardRow row, string levelId);

	private OnLeaderboardRowLoadedDelegate _OnLeaderboardRowLoadedCallback;
	private string _LevelId;
	private int _CarTier;

	private float _TimeoutOverride;

	protected ChallengeController()
	{

	}

	public void getRandomChallengeLBRow(float timeVariance, bool onlyUseQuickerTimes, OnLeaderboardRowLoadedDelegate onLeaderboardRowLoadedCallback)
	{
		// An empty list leaves the level id null, which ends with the callback receiving (null,
		// null).
		List<string> levelIds = OnlineProfile.getInstance().getLevelIdsUnlocked(true);

		string randomLevelId = null;
		if (levelIds.Count > 0)
		{
			randomLevelId = levelIds[UnityEngine.Random.Range(0, levelIds.Count)];
		}

		getChallengeLBRow(randomLevelId, timeVariance, onlyUseQuickerTimes, onLeaderboardRowLoadedCallback);
	}

	public void getChallengeLBRow(string levelId, float timeVariance, bool onlyUseQuickerTimes, OnLeaderboardRowLoadedDelegate onLeaderboardRowLoadedCallback, float timeoutOverride = -1)
	{
		_OnLeaderboardRowLoadedCallback = onLeaderboardRowLoadedCallback;

		// Zero or negative, including the default -1, falls back to the global timeout.
		if (timeoutOverride <= 0)
		{
			_TimeoutOverride = ConfigFramework.GLOBAL_TIMEOUT_SECS;
		}
		else
		{
			_TimeoutOverride = timeoutOverride;
		}

		if (!string.IsNullOrEmpty(levelId))
		{
			_LevelId = levelId;

			if (SocialHelper.getInstance().IsLoggedIn())
			{
                // The friends window is four times wider, so 4 seconds becomes 16.
                Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(_TimeoutOverride,
                    onFinishedWrapper => Singleton<LeaderboardController>.Instance.AroundMeFriendLeaderboardQuery(_LevelId, onFinishedWrapper),
                    data => onLeaderboardDataLoaded(data, timeVariance * 4, onlyUseQuickerTimes, isFriendsQuery: true),
                    () => onLeaderboardDataLoaded(null, timeVariance * 4, onlyUseQuickerTimes, isFriendsQuery: true)
                    );
            }
			else
			{
				float bestTime = OnlineProfile.getInstance().getBestTime(_LevelId);
                Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(_TimeoutOverride,
                    onFinishedWrapper => Singleton<LeaderboardController>.Instance.AroundTimeLeaderboardQuery(_LevelId, bestTime, onFinishedWrapper),
                    data => onLeaderboardDataLoaded(data, timeVariance, onlyUseQuickerTimes, isFriendsQuery: false),
                    () => onLeaderboardDataLoaded(null, timeVariance, onlyUseQuickerTimes, isFriendsQuery: false)
                    );
            }
		}
		else
		{
            // No completed levels yet
            onLeaderboardDataLoaded(null, timeVariance, onlyUseQuickerTimes, isFriendsQuery: false);
        }
	}

	public void onLeaderboardDataLoaded(IEnumerable<LeaderboardRow> _data, float timeVariance, bool onlyUseQuickerTimes, bool isFriendsQuery)
	{
		Action<LeaderboardRow> returnCallback = row =>
			{
				if (isFriendsQuery)
                {
                    // No friend row matched: the query retries against the global board with the
                    // window divided back by four, so 16 returns to 4. The callback is kept for
                    // that retry.
                    if (row == null)
                    {
                        // Fall back to non-friends AroundMe query
                        Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(_TimeoutOverride,
                            onFinishedWrapper => Singleton<LeaderboardController>.Instance.AroundMeLeaderboardQuery(_LevelId, onFinishedWrapper),
                            data2 => onLeaderboardDataLoaded(data2, timeVariance / 4, onlyUseQuickerTimes, isFriendsQuery: false),
                            () => onLeaderboardDataLoaded(null, timeVariance / 4, onlyUseQuickerTimes, isFriendsQuery: false)
                        );
                    }
					else
					{
						_OnLeaderboardRowLoadedCallback(row, _LevelId);
						// Cleared once delivered; the next getChallengeLBRow call sets a new one.
						_OnLeaderboardRowLoadedCallback = null;
					}
				}
				else
				{
					if (row == null)
					{
						_OnLeaderboardRowLoadedCallback(null, null);
					}
					else
					{
						_OnLeaderboardRowLoadedCallback(row, _LevelId);
					}
					_OnLeaderboardRowLoadedCallback = null;
				}
			};

		if (_data != null)
		{
			List<LeaderboardRow> data = _data.ToList();

			if (data != null && data.Count() > 0)
			{
				//Convert time variance to LBTime values
				LeaderboardRow row;
				long playerTime = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(OnlineProfile.getInstance().getBestTime(_LevelId));

				//If the query is based off of friend rows, check for the player's row BUT
				//if the player time is set as the player's row, setting the player time to the player's row time 
				//will often return a row that doesn't have a normal distribution time
				if(SocialHelper.getInstance().IsLoggedIn())
				{
					for (int i = 0; i < data.Count; i++)
					{
						row = data[i];
						// The first own row that is faster than the profile's best time replaces
						// it as the reference time.
						if (SocialHelper.getInstance().isMyLeaderboardRow(row) && row._Time < playerTime)
						{
							playerTime = row._Time;
							break;
						}
					}
				}

				long timeVarianceLBTime = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(timeVariance);
				long timeVarianceSlowerLBTime = 0;
				// With onlyUseQuickerTimes the slower bound stays 0, so the window is [player -
				// variance, player] and only equal or faster rows qualify.
				if (!onlyUseQuickerTimes)
				{
					timeVarianceSlowerLBTime = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(timeVariance);
				}

				int index = -1;
				int matchingRowCount = 0;
				if (playerTime != 0)
				{
					//Calc in-time-range list
					var inTimeRange = new List<int>();
					for (int i = 0; i < data.Count; i++)
					{
						row = data[i];
						// The player's own rows are never chosen.
						if (!SocialHelper.getInstance().isMyLeaderboardRow(row) &&
							row._Time >= playerTime - timeVarianceLBTime &&
							row._Time <= playerTime + timeVarianceSlowerLBTime)
						{
							inTimeRange.Add(i);
						}
					}

					//Set index/count
					if (inTimeRange.Count > 0)
					{
						// Picks a random match; the variable holds the chosen position in the
						// match list.
						matchingRowCount = UnityEngine.Random.Range(0, inTimeRange.Count);
						index = inTimeRange.ElementAt(matchingRowCount);
					}
                    // Player has the fastest time
                    else if (!onlyUseQuickerTimes && playerTime < data[0]._Time)
                    {
                        // data[0] is treated as fastest and the last row as slowest, so the rows
                        // are taken as ordered from fastest. With onlyUseQuickerTimes, a player
                        // faster than every row gets no row here and index stays -1.
                        index = 0;
                    }
                    // Player has the slowest time
                    else if (playerTime > data[data.Count-1]._Time)
                    {
                        index = data.Count - 1;
                    }
				}
				// Player doesn't have a time for this level
				else
				{
					// No best time: take the middle row, for example index 3 of 7 rows or index 2
					// of 4.
					index = data.Count / 2;
				}

				if (index >= 0)
				{
					returnCallback(data[index]);
				}
				else
				{
					// No pick: a friends query then falls back to the global board, while a global
					// one reports (null, null).
					returnCallback(null);
                }

                return;
			}
		}

		returnCallback(null);
	}

}
