/*
 * Test panel that starts an in-app billing helper and one social login provider chosen in the
 * Inspector. Its buttons trigger login, logout, purchase, inventory query and consume calls for a
 * single product. Provider callbacks only raise _SetText; on the next frame, Update copies the
 * provider's login status into the text field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoggerInnerCanvasScript : MonoBehaviour {

	public Text _TV;

	public enum SMLoggerInnerChoice
	{
		Facebook,
		Twitter,
		GooglePlay,
	}

	public SMLoggerInnerChoice ClassChoice;

	private bool _SetText;

	private ISMLoggerInner logInnerInstance;

	void Start () {
		SMOpenIAB.Instance.Init(new List<string>(){"test.unity.iap_14_12_05_1"});

		switch(ClassChoice)
			{
				case SMLoggerInnerChoice.Facebook:
					logInnerInstance = SMFacebook.Instance;
				break;
				case SMLoggerInnerChoice.Twitter:
					SMTwitter.Instance.CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	    			SMTwitter.Instance.CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
					logInnerInstance = SMTwitter.Instance;
				break;
				case SMLoggerInnerChoice.GooglePlay:
					logInnerInstance = SMGooglePlay.Instance;
				break;
			}

		Debug.Log (logInnerInstance);

		logInnerInstance.OnInited += (ISMLoggerInner _loggerInner) =>
			{
				_SetText = true;
			};

		logInnerInstance.Init ();
	}

	void Update () {
		// Cleared before the status is read, so each raised flag causes one refresh.
		if(_SetText)
		{
			_SetText = false;
		
			_TV.text = logInnerInstance.DebugLoginStatus();
		}		
	}

	public void onLoginPressed()
	{
		// The handler is removed before it is added, so it stays attached only once however often
		// the button is pressed.
		logInnerInstance.OnLogin -= HandleLogin;
		logInnerInstance.OnLogin += HandleLogin;

		 logInnerInstance.Login ();
	}

	private void HandleLogin(ISMLoggerInner _loggerInner)
	{
		_SetText = true;
	}

	void OnDestroy()
	{
		// Guards the case where Start never assigned a provider.
		if (logInnerInstance != null)
		{
			logInnerInstance.OnLogin -= HandleLogin;
		}
	}

	public void onLogoutPressed()
	{
		 logInnerInstance.Logout ();

		 // After Logout the text is refreshed at once instead of waiting for a provider event.
		 _SetText = true;
	}

	public void onBuyPressed()
	{
		 SMOpenIAB.Instance.PurchaseProduct ("test.unity.iap_14_12_05_1", (bool success, OnePF.Purchase purchase, string errorCode) =>
		 	{
		 		Debug.Log("purchase result: " + success); 		
		 	});
	}

	public void onQueryPressed()
	{
		SMOpenIAB.Instance.QueryInventory (new List<string> (){"test.unity.iap_14_12_05_1" }, (bool success, List<OnePF.SkuDetails> skuDetailsList, string error) =>
				{
					Debug.Log("query result: " + success); 		
				});
	}

	public void onConsumePressed()
	{		
		SMOpenIAB.Instance.ConsumeProduct ("test.unity.iap_14_12_05_1", (bool success, string error) =>
			{
				Debug.Log("consume result: " + success); 		
			});
	
	}

	public void onTweetPressed()
	{

		System.Action<bool> testyFunc = (bool result) => { Debug.Log(result); };
		Debug.Log("testyFunc " + testyFunc);
		// The delegate is passed by ref, so the second log shows the local variable after it has
		// been set to null.
		callSuccessCallback(ref testyFunc, false);
		Debug.Log("testyFunc " + testyFunc);
	}

	private void callSuccessCallback(ref System.Action<bool> callback, bool success)
	{
		// Invokes the callback at most once, then clears the caller's variable, so later calls
		// through the same reference do nothing.
		if (null != callback) {
			callback(success);
		}
		callback = null;
	}
}
