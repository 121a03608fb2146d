/*
 * Screen holding a list of shop items whose only active behaviour is popping itself off the screen
 * stack on back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarShopScreen : SMScreen
{
	public List<ShopItemData> _CarShopItems;

	public override void Awake()
	{

	}

	public void onBuy(int carItemIndex)
	{

	}

	public void onBack()
	{
		ScreenManager.GetInstance().PopScreen();
	}
}
