/*
 * Picks an opponent row from a level's leaderboard for a car tier. A signed-in player gets an
 * around-me query; otherwise the query runs around the player's best time. Each query runs under a
 * timeout, and both data and timeout end in onLeaderboardDataLoaded. That method picks a row and
 * calls the stored callback once, then clears it. Callback, level and tier are held in fields, so
 * a request made before the previous one answers overwrites them.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class ChallengeController : Singleton<ChallengeController>
{
	public delegate void OnLeaderboardRowLoadedDelegate(LeaderboardRow row, string levelId, int carTier);
	private OnLeaderboardRowLoadedDelegate _OnLeaderboardRowLoadedCallback;
	private string _LevelId;
	private int _CarTier;

	protected ChallengeController() {}
	
	public void getRandomChallengeLBRow(int carTier, float timeVariance, bool onlyUseQuickerTimes,
		OnLeaderboardRowLoadedDelegate onLeaderboardRowLoadedCallback)
	{
		List<string> unlockedLevelIds = OnlineProfile.getInstance().getLevelIdsUnlocked(true);
		string levelId = null;
		if (unlockedLevelIds.Count > 0)
		{
			// The upper bound of Random.Range is exclusive for ints, so any unlocked level can be
			// chosen.
			levelId = unlockedLevelIds[UnityEngine.Random.Range(0, unlockedLevelIds.Count)];
		}
		// With no unlocked levels, levelId stays null and the callback gets an empty result at
		// once.
		getChallengeLBRow(levelId, carTier, timeVariance, onlyUseQuickerTimes, onLeaderboardRowLoadedCallback, -1f);
	}

	public void getChallengeLBRow(string levelId, int carTier, float timeVariance, bool onlyUseQuickerTimes,
		OnLeaderboardRowLoadedDelegate onLeaderboardRowLoadedCallback, float timeoutOverride = -1)
	{
		_OnLeaderboardRowLoadedCallback = onLeaderboardRowLoadedCallback;
		// Zero or a negative timeout falls back to the global timeout.
		if (timeoutOverride <= 0)
		{
			timeoutOverride = ConfigFramework.GLOBAL_TIMEOUT_SECS;
		}
		if (!string.IsNullOrEmpty(levelId))
		{
			_LevelId = levelId;
			_CarTier = carTier;
			if (SocialHelper.getInstance().IsLoggedIn())
			{
				Singleton<NetworkController>.Instance.RunUnderTimeout(timeoutOverride, (System.Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) =>
				{
					Singleton<LeaderboardController>.Instance.AroundMeLeaderboardQuery(_LevelId, _CarTier, onFinishedWrapper);
				},
				(IEnumerable<LeaderboardRow> data) =>
				{
					onLeaderboardDataLoaded(data, timeVariance, onlyUseQuickerTimes);
				},
				() =>
				{
					// A timeout is reported as null data, which gives the same empty result as a
					// missing level.
					onLeaderboardDataLoaded(null, timeVariance, onlyUseQuickerTimes);
				});
			}
			else
			{
				// Not logged in: query the leaderboard around the player's own best time.
				float ownTime = OnlineProfile.getInstance().getBestTime (_LevelId, _CarTier);
				Singleton<NetworkController>.Instance.RunUnderTimeout(timeoutOverride, (System.Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) =>
				{
					Singleton<LeaderboardController>.Instance.AroundTimeLeaderboardQuery(_LevelId, _CarTier, ownTime, onFinishedWrapper);
				},
				(IEnumerable<LeaderboardRow> data) =>
				{
					onLeaderboardDataLoaded(data, timeVariance, onlyUseQuickerTimes);
				},
				() =>
				{
					onLeaderboardDataLoaded(null, timeVariance, onlyUseQuickerTimes);
				});
			}
		}
		else
		{
			onLeaderboardDataLoaded(null, timeVariance, onlyUseQuickerTimes);
		}
	}

	public void onLeaderboardDataLoaded(IEnumerable<LeaderboardRow> _data, float timeVariance, bool onlyUseQuickerTimes)
	{
		if (_data != null)
		{
			List<LeaderboardRow> data = _data.ToList();
			if (data != null && data.Count() > 0)
			{   
				LeaderboardRow itr;
				long playerTime = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(
					OnlineProfile.getInstance().getBestTime(_LevelId, _CarTier)
					);

				if (SocialHelper.getInstance().IsLoggedIn())
				{
					// If the player is on the LB, use his better time instead.
					for( int i=0; i<data.Count; i++ )
					{
						itr = data[i];
						// When the player's own row is present and faster, meaning a lower time,
						// it replaces the stored best time.
						if (SocialHelper.getInstance().isMyLeaderboardRow(itr) && itr._Time < playerTime)
						{
							playerTime = itr._Time;
							break;
						}
					}
				}

				long lbTimeVariance = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(timeVariance);
				// Candidates must lie between playerTime - variance and playerTime +
				// fasterTimeVariance. For player 100 and variance 4, that is 96..100 with
				// onlyUseQuickerTimes and 96..104 without it.
				long fasterTimeVariance = 0;
				if (!onlyUseQuickerTimes)
				{
					fasterTimeVariance = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(timeVariance);
				}
				
				int challengerRow = -1;
				int challengerCandidate = 0;
				// A player time of zero takes the middle row instead, e.g. index 3 of 7 rows.
				if (playerTime != 0)
				{
					List<int> challengerCandidates = new List<int>();
					for( int i=0; i<data.Count; i++ )
					{
						itr = data[i];
						// Find eligble candidates
						if (!SocialHelper.getInstance().isMyLeaderboardRow(itr) &&
							itr._Time >= playerTime - lbTimeVariance &&
							itr._Time <= playerTime + fasterTimeVariance)
						{
							challengerCandidates.Add(i);
						}
					}
					
					if (challengerCandidates.Count > 0)
					{
						challengerCandidate = UnityEngine.Random.Range(0, challengerCandidates.Count);
						challengerRow = challengerCandidates.ElementAt(challengerCandidate);
					}
					// Fall back on selecting the first or last available candidate (if applicable)
					else if (!onlyUseQuickerTimes && playerTime < data[0]._Time)
					{
						challengerRow = 0;
					}
					else if (playerTime > data[data.Count-1]._Time)
					{
						challengerRow = data.Count-1;
					}
				}
				else
				{
					challengerRow = data.Count / 2;
				}

				if (challengerRow >= 0)
				{
					_OnLeaderboardRowLoadedCallback(data[challengerRow], _LevelId, _CarTier);
				}
				else
				{
					_OnLeaderboardRowLoadedCallback(null, null, -1);
				}
				// The callback is cleared after one use, so each request reports exactly once.
				_OnLeaderboardRowLoadedCallback = null;
				return;
			}
		}

		// Null or empty data reports a null row, a null level and tier -1.
		_OnLeaderboardRowLoadedCallback(null, null, -1);
		_OnLeaderboardRowLoadedCallback = null;
	}

	public int getMaxCarTierUnlocked()
	{
		return OnlineProfile.getInstance ().getMaxCarTierUnlocked ();
	}
}
