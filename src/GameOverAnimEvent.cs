/*
 * Relays calls to the linked GameOverScreenView. Racer win or lose completion becomes
 * onRacerAnimComplete(true or false), and the sunburst and phone calls start the matching view
 * animations.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using SimpleJSON;
using SubjectNerd.Utilities;

public class GameOverAnimEvent : MonoBehaviour
{
    public GameOverScreenView _GameOverScreenView;

    public void onRacerWinAnimComplete()
    {
        _GameOverScreenView.onRacerAnimComplete(true);
    }

    public void onRacerLoseAnimComplete()
    {
        _GameOverScreenView.onRacerAnimComplete(false);
    }

    public void startSunburstAnim()
    {
        _GameOverScreenView.startSunBurstAnim();
    }

    public void startPhoneAnim()
    {
        _GameOverScreenView.startPhoneAnim();
    }
}
