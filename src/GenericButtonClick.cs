/*
 * Plays the shared button-click sound effect whenever OnClick runs.
 */
using UnityEngine;

public class GenericButtonClick : MonoBehaviour 
{
    public void OnClick()
    {
        AudioManager.getInstance().PlaySfx("ID_BUTTON_CLICK");
    }
}
