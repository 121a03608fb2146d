/*
 * Holds the screen prefabs assigned in the inspector and registers each non-null one under its ID
 * constant in Awake. Awake then publishes this object as ScreenManager._ScreenPrefabs, so it must
 * run before any PushScreen. ScreenManager.PushScreen looks an id up through GetScreen and
 * instantiates the prefab it returns. The same object registers its audio holder with AudioManager
 * on Awake and can deregister it on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenPrefabs : MonoBehaviour
{
	// ID Constants
	public const string ID_SCENE_GAME = "Game";
	public const string ID_SCENE_MAIN = "Main";
	/// <summary>
	/// ScreenManager.GetCurrentScreenId returns this when its stack is empty. No prefab is
	/// registered under it.
	/// </summary>
	public const string ID_NONE				= "ID_NONE";
	public const string ID_SPLASH_SCREEN	= "ID_SPLASH_SCREEN";
	public const string ID_MAIN_MENU = "ID_MAIN_MENU";
	public const string ID_AREA_SELECT = "ID_AREA_SELECT";
	public const string ID_TRACK_SELECT = "ID_TRACK_SELECT";
	public const string ID_TIER_SELECT = "ID_TIER_SELECT";
	public const string ID_HUD = "ID_HUD";
	public const string ID_CAR_SELECT = "ID_CAR_SELECT";
	public const string ID_GAME_OVER = "ID_GAME_OVER";
	public const string ID_PAUSE = "ID_PAUSE";
	public const string ID_LOGIN_OPTIONS = "ID_LOGIN_OPTIONS";
	public const string ID_LOADING = "ID_LOADING";
	public const string ID_CURRENCY_SHOP = "ID_CURRENCY_SHOP";
	public const string ID_SHOP_UPSELL = "ID_SHOP_UPSELL";
	public const string ID_CHEATS = "ID_CHEATS";
	public const string ID_RATE_GAME = "ID_RATE_GAME";
	public const string ID_FB_LIKE = "ID_FB_LIKE";
	public const string ID_TUTORIAL = "ID_TUTORIAL";
	public const string ID_LEADERBOARD = "ID_LEADERBOARD";
	public const string ID_PREGAME_BG = "ID_PREGAME_BG";
	public const string ID_OPTIONS = "ID_OPTIONS";
	public const string ID_DEBUG = "ID_DEBUG";
	public const string ID_CREDITS = "ID_CREDITS";
	public const string ID_AGENT_OFFER = "ID_AGENT_OFFER";
	/// <summary>
	/// The stored key is "ID_SPECIAL_OFFER", not the constant's own name.
	/// </summary>
	public const string ID_MAX_CAR_SPECIAL_OFFER = "ID_SPECIAL_OFFER";
	public const string ID_REWARD_COMPLETE = "ID_REWARD_COMPLETE";
	public const string ID_POPUP = "ID_POPUP";
	
	public const string ID_ERROR_POPUP = "ID_ERROR_POPUP";
	public const string ID_LOADING_POPUP = "ID_LOADING_POPUP";
	public const string ID_AREA_COMPLETE = "ID_AREA_COMPLETE";	
	public const string ID_CAR_UPGRADE_INFO = "ID_CAR_UPGRADE_INFO";
	public const string ID_CARD_SELECT = "ID_CARD_SELECT";	
	public const string ID_SHARE = "ID_SHARE";	

	// Public members
	public bool _Preloader;
	/// <summary>
	/// A field left unassigned is skipped by AddScreen. Pushing its id then finds no prefab, and
	/// PushScreen adds nothing to the stack.
	/// </summary>
	public SMScreen _ScreenSplashScreen;
	public SMScreen _ScreenPregameBg;
	public SMScreen _ScreenMainMenu;
	public SMScreen _ScreenAreaSelect;		
	public SMScreen _ScreenTrackSelect;	
	public SMScreen _ScreenTierSelect;	
	public SMScreen _ScreenHUD;	
	public SMScreen _ScreenCarSelect;
	public SMScreen _ScreenGameOver;
	public SMScreen _ScreenPause;
	public SMScreen _ScreenCheat;
	public SMScreen _ScreenLoginOptions;
	public SMScreen _ScreenLoading; 
	public SMScreen _ScreenCurrencyShop; 
	public SMScreen _ScreenShopUpsell;
	public SMScreen _ScreenRateGame;
	public SMScreen _ScreenFBLike;
	public SMScreen _ScreenTutorial;
	public SMScreen _ScreenLeaderboard;
	public SMScreen _ScreenOptions;	
	public SMScreen _ScreenDebug;		
	public SMScreen _ScreenCredits;
	public SMScreen _ScreenAgentOffer;
	public SMScreen _ScreenMaxCarSpecialOffer;
	public SMScreen _ScreenRewardComplete;
	public SMScreen _ScreenPopup;
	public SMScreen _ScreenErrorPopup;
	public SMScreen _ScreenLoadingPopup;
	public SMScreen _ScreenAreaComplete;
	public SMScreen _ScreenCarUpgradeInfo;
	public SMScreen _ScreenCardSelect;
	public SMScreen _ScreenShare;

	/// <summary>
	/// This prefab is not in the screen dictionary. ScreenManager.createLoadingWidget instantiates
	/// it under a caller's container and reads its LoadingWidget component.
	/// </summary>
	public GameObject _LoadingWidgetPrefab;

	public AudioHolder _AudioHolder;

	// Private members
	private Dictionary<string, SMScreen> _ScreenCanvases = new Dictionary<string, SMScreen>();
	/// <summary>
	/// When false, OnDestroy leaves the audio holder registered with AudioManager.
	/// </summary>
	public bool _DeregisterAudioOnDestroy = true;
	/////////////////////////////////////////////////////
	/// Awake - Mono function to do pre-init logic (Called only once on script init).
	/////////////////////////////////////////////////////
	private void Awake ()
	{
		// Each call uses a distinct id string. Dictionary.Add would throw on a repeated id and
		// stop the rest of Awake, including the static assignment below.
		AddScreen(ID_SPLASH_SCREEN, _ScreenSplashScreen);
		AddScreen(ID_PREGAME_BG, _ScreenPregameBg);		
		AddScreen(ID_MAIN_MENU, _ScreenMainMenu);
		AddScreen(ID_AREA_SELECT, _ScreenAreaSelect);
		AddScreen(ID_TRACK_SELECT, _ScreenTrackSelect);
		AddScreen(ID_TIER_SELECT, _ScreenTierSelect);
		AddScreen(ID_HUD, _ScreenHUD);
		AddScreen(ID_CAR_SELECT, _ScreenCarSelect);
		AddScreen(ID_GAME_OVER, _ScreenGameOver);
		AddScreen(ID_PAUSE, _ScreenPause);
		AddScreen(ID_LOGIN_OPTIONS, _ScreenLoginOptions);
		AddScreen(ID_LOADING, _ScreenLoading);
		AddScreen(ID_CURRENCY_SHOP, _ScreenCurrencyShop);
		AddScreen(ID_SHOP_UPSELL, _ScreenShopUpsell);
		AddScreen(ID_CHEATS, _ScreenCheat);
		AddScreen(ID_RATE_GAME, _ScreenRateGame);
		AddScreen(ID_FB_LIKE, _ScreenFBLike);
		AddScreen(ID_TUTORIAL, _ScreenTutorial);
		AddScreen(ID_LEADERBOARD, _ScreenLeaderboard);
		AddScreen(ID_OPTIONS, _ScreenOptions);
		AddScreen(ID_DEBUG, _ScreenDebug);
		AddScreen(ID_CREDITS, _ScreenCredits);
		AddScreen(ID_AGENT_OFFER, _ScreenAgentOffer);
		AddScreen(ID_MAX_CAR_SPECIAL_OFFER, _ScreenMaxCarSpecialOffer);
		AddScreen(ID_REWARD_COMPLETE, _ScreenRewardComplete);
		AddScreen(ID_POPUP, _ScreenPopup);
		AddScreen(ID_ERROR_POPUP, _ScreenErrorPopup);
		AddScreen (ID_LOADING_POPUP, _ScreenLoadingPopup);
		AddScreen(ID_AREA_COMPLETE, _ScreenAreaComplete);
		AddScreen(ID_CAR_UPGRADE_INFO, _ScreenCarUpgradeInfo);	
		AddScreen(ID_CARD_SELECT, _ScreenCardSelect);
		AddScreen(ID_SHARE, _ScreenShare);	

		// Single static copy of the screen data
		ScreenManager._ScreenPrefabs = this;

		// Register the sound objects for future reference
		AudioManager.getInstance().registerAudioHolder(_AudioHolder);
	}

	/// <summary>
	/// setId stamps the id on the prefab asset itself before it is stored, so each registered
	/// prefab carries the id it is looked up by.
	/// </summary>
	private void AddScreen(string id, SMScreen screen)
	{
		if (screen != null)
		{
			screen.setId(id);
			_ScreenCanvases.Add(id, screen);
		}
	}

	/////////////////////////////////////////////////////
	/// GetScreen - Helper class to retrieve a screen from the data.
	/// @param id The id of the screen to retrieve.
	/// @return The screen with the correct id.
	/////////////////////////////////////////////////////
	public SMScreen GetScreen(string id)
	{
		// Returns the prefab, not a live copy. For example, GetScreen(ID_POPUP) with _ScreenPopup
		// unassigned gives null, and PushScreen then skips both the instantiate and the data push.
		if (_ScreenCanvases.ContainsKey(id))
		{
			return _ScreenCanvases[id];
		}

		return null;
	}

	private void OnDestroy()
	{
		// Pairs with the registration at the end of Awake.
		if(_DeregisterAudioOnDestroy)
			AudioManager.getInstance().deRegisterAudioHolder(_AudioHolder);
	}
}
