/*
 * Credits screen whose back action replaces it with the ID_OPTIONS screen instead of popping the
 * stack.
 */
using UnityEngine;

public class CreditsScreen : SMScreen
{
	public override void onBackPressed()
	{
        ScreenManager.GetInstance().ChangeScreen("ID_OPTIONS");
	}
}
