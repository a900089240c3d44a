/*
 * Wraps the Facebook SDK in a single manager component, created lazily on a new GameObject by the
 * instance property. init starts the SDK, re-enables the component once it is ready, and pauses
 * game time while the SDK hides the game. login stores the data target and callbacks, then
 * loginCallBack writes the user id into that target and runs one of them. The reporting methods
 * build player-based requests or analytics events, and they use the id stored at login.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MelriRia
{

public class FacebookManager : MonoBehaviour
{
	private static FacebookManager mInstance;

	/// <summary>
	/// Stored by login and called by loginCallBack; each login call replaces the callbacks from the
	/// previous one.
	/// </summary>
	private Action onFacebookLoginSuccess;

	private Action onFacebookLoginFaliure;

	/// <summary>
	/// Null until login is first called, so getFacebookId returns NOT_CONNECTED_STRING before then.
	/// </summary>
	private IFacebookData facebookData;

	public FBResult fbResult;

	public static FacebookManager instance
	{
		get
		{
			// A destroyed Unity object also compares equal to null, so a destroyed manager is
			// replaced by a new one.
			if (mInstance == null)
			{
				mInstance = Create();
			}
			return mInstance;
		}
	}

	private void Start()
	{
	}

	public void init()
	{
		FB.Init(SetInit, OnHideUnity);
		Debug.Log("Facebook was inited");
	}

	private void SetInit()
	{
		base.enabled = true;
	}

	/// <summary>
	/// A time scale of 0 freezes time-scaled updates while the game is hidden, and 1 restores
	/// normal speed.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	public void login(IFacebookData facebookData, Action onSuccess = null, Action onFaliure = null)
	{
		login(facebookData, string.Empty, onSuccess, onFaliure);
	}

	public void login(IFacebookData facebookData, string premissions, Action onSuccess = null, Action onFaliure = null)
	{
		this.facebookData = facebookData;
		onFacebookLoginSuccess = onSuccess;
		onFacebookLoginFaliure = onFaliure;
		FB.Login(premissions, loginCallBack);
	}

	public bool isLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	private void loginCallBack(FBResult result)
	{
		// Success is judged by FB.IsLoggedIn, not by the result, so every outcome that is not
		// logged in runs the failure path.
		if (FB.IsLoggedIn)
		{
			Debug.Log(string.Format("fbid is: {0}", FB.UserId));
			facebookData.setFacebookID(FB.UserId);
			facebookData.setDidConnectToFB(true);
			fbResult = result;
			if (onFacebookLoginSuccess != null)
			{
				onFacebookLoginSuccess();
			}
		}
		else
		{
			Debug.Log("User cancelled login");
			if (onFacebookLoginFaliure != null)
			{
				onFacebookLoginFaliure();
			}
		}
	}

	public void getFacebookDetails(IPlayer player)
	{
		// Sends nothing when not logged in, and the server reply is only logged.
		if (!isLoggedIn())
		{
			LogManager.sharedManager.LogWarnning("Tried to get FaceBook details without being connected");
		}
		else
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.addField("accessToken", getAccessToken());
			request.sendRequest("getfacebookdetails.php", delegate(WWW www)
			{
				LogManager.sharedManager.Log("Got Facebook Details:" + www.text);
			});
		}
	}

	public void reportFBLogin(IPlayer player)
	{
		// The id comes from getFacebookId, so it is NOT_CONNECTED_STRING if login was never
		// called.
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{
				"fbid",
				getFacebookId()
			}
		};
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters(player, parameters);
		AnalyticsManager.sharedManager().reportEvent("FACEBOOK_LOGIN", report);
	}

	public void logout()
	{
		FB.Logout();
		Debug.Log("User loged out");
	}

	public void reportFBLogout(IPlayer player)
	{
		Dictionary<string, string> parameters = Reporter.makeStandardReport(player);
		AnalyticsManager.sharedManager().reportEvent("FACEBOOK_LOGOUT", parameters);
	}

	public string getFacebookId()
	{
		if (facebookData != null)
		{
			return facebookData.getFacebookID();
		}
		return FacebookData.NOT_CONNECTED_STRING;
	}

	private static FacebookManager Create()
	{
		GameObject gameObject = new GameObject("Facebook Manager");
		return gameObject.AddComponent<FacebookManager>();
	}

	private string getAccessToken()
	{
		return FB.AccessToken;
	}
}
}
