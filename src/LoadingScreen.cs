/*
 * Loading screen that survives scene loads and always shows one random tip. When the data's
 * show-tips flag is set, it also names the level being loaded and lists the missions for the
 * lowest locked car. Otherwise it hides the missions and tips and shows only the loading widget.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using TMPro;

public class LoadingScreen : SMScreen
{
    public const string SHOW_TIPS_KEY = "SHOW_TIPS_KEY";
    public const string LEVEL_LOADING = "LEVEL_BEING_LOADED";
    
    public TextMeshProUGUI _ProgressText;
	public TextMeshProUGUI _LevelText;

    public float _TextCyclingThreshold = 0.3f;
    private float _TextCyclingTimer = 0;
    private Dictionary<string, bool> _UsedStrings = new Dictionary<string, bool>();
    private int _UsedStringsCount;

    /// <summary>
    /// Text ids for tips; Start shows one at random.
    /// </summary>
    private int[] _LoadingTips = new int[]{
        101,
        102,
        103,
        104,
        105,
        106,
        107,
        108,
        109,
        110,
        111,
        112,
        113,
        114
    };

    public RectTransform _LoadingTipsObj;
    public GameObject _MissionParent;
    public GameObject _MissionPrefab;
    public GameObject _MissionPrefabContainer;

    public TextMeshProUGUI _MissionHeaderText;

    public GameObject _LoadingWidget;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        // Keeps the screen alive while the scene it covers is loaded.
        DontDestroyOnLoad(gameObject);
		UnityEngine.Random.seed = System.DateTime.Now.Millisecond;
        // Integer Random.Range excludes its maximum, so any index from 0 to 13 can be picked.
        _ProgressText.text = MasterText.GetText(_LoadingTips[UnityEngine.Random.Range(0, _LoadingTips.Length)], string.Empty, string.Empty, string.Empty);
        // The data must hold this key as a bool for the unboxing cast.
        if ((bool)_Data[SHOW_TIPS_KEY])
        {
            setLevelBeingLoadedText();
            SetMissions();
        }
        else
        {
            _MissionParent.SetActive(false);
            _LoadingTipsObj.gameObject.SetActive(false);
            _LoadingWidget.SetActive(true);
        }
    }
	
	private void setLevelBeingLoadedText() {
		_LevelText.text = LevelsConfig.getInstance().getLevelNameFromId(_Data[LEVEL_LOADING].ToString());
	}

    /// <summary>
    /// Adds one checkbox item per mission of the lowest locked car. Each item's text is the
    /// description plus a progress string, and completed missions are marked at once. With no
    /// locked car, the mission panel is hidden and the tips move up to y 0.
    /// </summary>
    private void SetMissions()
    {
        string currentCarId = CarConfig.getInstance().GetLowestLockedCarId();        
        List<MissionData> missionStuff = MissionController.getInstance().getMissionsFromCarId(currentCarId);

        if (currentCarId != null)
        {
            GameObject newMissionItem;
            MissionCheckboxItem missionItem;

            foreach (MissionData mission in missionStuff)
            {
                newMissionItem = Instantiate(_MissionPrefab) as GameObject;
                newMissionItem.transform.SetParent(_MissionPrefabContainer.transform, false);

                missionItem = newMissionItem.GetComponent<MissionCheckboxItem>();
                missionItem.setMissionId(mission._MissionId);
                missionItem.setText(mission._Description + MissionController.getInstance().getMissionProgressString(mission));

                if (OnlineProfile.getInstance().isMissionComplete(mission))
                {
                    missionItem.SetQuickComplete();
                }
            }
        }
        else
        {
            //player has unlocked all cars.
            _MissionParent.SetActive(false);
            _LoadingTipsObj.anchoredPosition = new Vector2(_LoadingTipsObj.anchoredPosition.x, 0);
        }
    }
}
