/*
 * Shows queued Toasty messages one at a time, through a single instance kept across scene loads.
 * TriggerToasty creates a Toasty, queues it and activates it only when none is active.
 * OnToastyFinished removes and destroys the front of the queue, then activates the next one.
 * ClearToasties destroys every queued one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToastyController : MonoBehaviour
{
    public Toasty _ToastyPrefab;
    Toasty _ActiveToasty;
    /// <summary>
    /// The front of the queue is the active Toasty, and OnToastyFinished relies on this when it
    /// dequeues.
    /// </summary>
    Queue<Toasty> _ActiveToastys;
    private static ToastyController _INSTANCE;


    void Awake()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
            _ActiveToastys = new Queue<Toasty>();
        }
        else
        {
            // A second controller destroys itself, so the first keeps its queue.
            Destroy(this.gameObject);
        }
    }
    public static ToastyController GetInstance()
    {
        return _INSTANCE; ;
    }

    void SetActiveToasty( Toasty newActiveToasty)
    {
        if( newActiveToasty != null )
        {
            _ActiveToasty = newActiveToasty;
            _ActiveToasty.enabled = true;
            _ActiveToasty.Activate();
        }
    }
    public void TriggerToasty(string newBodyText, float duration)
    {
        Toasty newToasty = Instantiate(_ToastyPrefab) as Toasty;
        newToasty._BodyText.text = newBodyText;
        newToasty._ToastyDuration = duration;

        _ActiveToastys.Enqueue(newToasty);

        if( _ActiveToasty == null )
        {
            SetActiveToasty(newToasty);
        }
        else
        {
            // Waiting entries stay disabled until OnToastyFinished makes them active.
            newToasty.enabled = false;
        }
       
    }

    public void OnToastyFinished()
    {
        try
        {
            Toasty toast = _ActiveToastys.Dequeue();
            if (_ActiveToastys.Count == 0)
                _ActiveToasty = null;
            else
                SetActiveToasty(_ActiveToastys.Peek());

            Destroy(toast.gameObject);
        }
        catch( System.Exception)
        {
            
        }
        
    }

    public void ClearToasties()
    {
        foreach (Toasty toast in _ActiveToastys)
            Destroy(toast.gameObject);
        _ActiveToastys.Clear();
        _ActiveToasty = null;
    }
}
