/*
 * Base component for a UI screen run by ScreenManager. Awake attaches the UI camera, takes the
 * manager's current screen data, runs a subclass hook, finds the optional SMScreenView and adds a
 * CanvasGroup; Start then hands the screen to the view. Transition components are found among the
 * children once and cached. Focus is switched off when transitions start and restored only when
 * every on-transition has finished. When every off-transition has finished, the manager is told
 * and actions queued by ChangeScene or AddPostTransitionAction run last-in, first-out.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SMScreen : MonoBehaviour  {
	
	public String _ID;
    /// <summary>
    /// Actions run in reverse push order: pushing A then B runs B first, then A.
    /// </summary>
    public Stack <Action>_TransitionOffCompleteActionStack = new Stack<Action>();
    
	private ScreenTransitionBase[] _ScreenTransitions;
    protected SMScreenView _View;
    public CanvasGroup _CanvasGroup;

	public Hashtable _Data;
    private Camera _Camera;

    protected bool _PlayTransitionSound = true; 
    public virtual void Awake()
    {
        setCamera();
        // Data is set before PostDataPreViewInit so overrides of that hook can read _Data. The
        // view is looked up only after the hook runs.
        SetData(ScreenManager.GetInstance().getCurrentScreenData());
        PostDataPreViewInit();
        _View = gameObject.GetComponent<SMScreenView>();
        // SetFocus writes to this CanvasGroup, so it needs Awake to have run first.
        _CanvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    protected virtual void PostDataPreViewInit() { }

    public virtual void Start()
    {
        if(_View != null)
        {
            _View.init(this);
        }
    }

	public virtual void Update() 
	{
        // Escape reaches onBackPressed only when the manager reports this id as current and no
        // transition is running, so a covered screen or a screen in the middle of a transition
        // ignores it.
        if (Input.GetKeyDown(KeyCode.Escape) && ScreenManager.GetInstance().IsCurrentScene(_ID) && !ScreenManager.GetInstance().TransitionInProgress()) 
        {
            onBackPressed();
        }
	}

    public virtual void onBackPressed()
    {

    }

	public void SetData(Hashtable data) 
	{
            _Data = data;
	}
    
    protected Camera getCamera()
    {
        return _Camera;
    }

    protected virtual void setCamera()
    {
        Camera  camera = UICameraController.getInstance().getCamera();
        gameObject.GetComponent<Canvas>().worldCamera = camera;
        _Camera = camera;
    }

    public void removeCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = null;
        _Camera = null;
    }
    
    private ScreenTransitionBase[] FindScreenTransitions()
    {
        ScreenTransitionBase[] transitions = gameObject.GetComponentsInChildren<ScreenTransitionBase>();

        if (transitions.Length == 0) {
            // When the children have no transition components, a plain ScreenTransitionBase is
            // added here, so the arrays used by the methods below are never empty.
            transitions = new[] { gameObject.AddComponent<ScreenTransitionBase>() };
        }

        return transitions;
    }

    public ScreenTransitionBase[] GetScreenTransitions()
    {
        if (_ScreenTransitions == null)
        {
            // The result is cached after the first call, so transition components added later are
            // not picked up.
            _ScreenTransitions = FindScreenTransitions();
        }

        return _ScreenTransitions;
    }

    public void DoTransitionOff()
    {
        ScreenTransitionBase[] transitions = GetScreenTransitions(); 
        foreach (ScreenTransitionBase transition in _ScreenTransitions) {
            transition.DoTransitionOff();
        }
        SetFocus(false);
    }

    public void DoTransitionOn()
    {
        ScreenTransitionBase[] transitions = GetScreenTransitions(); 
        foreach (ScreenTransitionBase transition in _ScreenTransitions) {
            transition.DoTransitionOn();
        }
        // Focus stays off after starting transitions in either direction; only
        // OnTransitionOnComplete turns it back on.
        SetFocus(false);
    }

    public bool IsTransitioning()
    {
        ScreenTransitionBase[] transitions = GetScreenTransitions();
        foreach (ScreenTransitionBase transition in _ScreenTransitions) {
            if (transition._IsTransitioning) return true;
        }
        return false;
    }

    public void OnTransitionOffComplete()
    {
        // While any transition still reports _IsTransitioning this does nothing, so with several
        // transitions the work waits until none of them is still running.
        if (!IsTransitioning())
        {
            ScreenManager.GetInstance().TransitionOffCompleteCallback();

            if(_PlayTransitionSound)
                AudioManager.getInstance().PlaySfx("ID_TRANSITION", true);

            // The loop drains until the stack is empty, so an action queued by another action
            // during this loop also runs here.
            while (_TransitionOffCompleteActionStack.Count > 0)
            {
                Action queuedAction = _TransitionOffCompleteActionStack.Pop();
                queuedAction();
            }
        }
    }

    public virtual void OnTransitionOnComplete()
    {
        if (!IsTransitioning())
        {
            SetFocus(true); 
            ScreenManager.GetInstance().TransitionOnCompleteCallback(); 
            
            OnAllTransitionsOnComplete();
        }
    }


    protected virtual void OnAllTransitionsOnComplete()
    {
        if(_View != null)
        {
            _View.OnAllTransitionsOnComplete();
        }
    }

    public virtual void SetFocus(bool active)
    {
        _CanvasGroup.blocksRaycasts = active;
        _CanvasGroup.interactable = active;

        if(_View != null)
        {
            _View.SetFocus(active);
        }
    }

    public String getId()
    {
        return _ID;
    }

    public void setId(String id)
    {
        _ID = id;
    }

    public void ChangeScene(string sceneId, bool popCurrent = true, bool showLoadingTips = true, bool keepCurrentScreens = false)
    {
       
        // The scene change is deferred until an off-transition completes. With popCurrent false it
        // waits for whichever later off-transition reaches OnTransitionOffComplete.
        AddPostTransitionAction(delegate { ScreenManager.GetInstance().ChangeScene(sceneId, showLoadingTips, keepCurrentScreens); } );
        
        if(popCurrent)
            ScreenManager.GetInstance().PopScreen();
    }

    public void AddPostTransitionAction(Action action)
    {
        _TransitionOffCompleteActionStack.Push(action);
    }

    public void LoadIfNetwork(System.Action onFinished)
    {
        if(_View != null)
            _View.setLoading(true);

        System.Action noNetworkCallback = () => 
        {
            Debug.Log("noNetworkCallback");
            if(_View != null)
                _View.setLoading(false);
            ScreenManager.GetInstance().createNetworkErrorPopupScreen();
        };

        // NetworkController receives onFinished and the no-network handler together with the
        // global timeout; which of the two runs is decided there.
        Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS, null, onFinished, noNetworkCallback);
    }

    public void ChangeScreenIfNetwork(string sceneName, Hashtable data = null)
    {
        LoadIfNetwork(() => 
        {
            ScreenManager.GetInstance().ChangeScreen(sceneName, data);
        });

    }

    public void PushScreenIfNetwork(string sceneName, Hashtable data = null)
    {
        LoadIfNetwork(() => 
        {
            ScreenManager.GetInstance().PushScreen(sceneName, data);
        });
    }

    public virtual void OnSuspend() {}
    public virtual void OnResume() {}
}
