/*
 * A UI button that plays the click sound after the base click handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SMButton : Button 
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        AudioManager.getInstance().PlaySfx("ID_BUTTON_CLICK");
    }
}
