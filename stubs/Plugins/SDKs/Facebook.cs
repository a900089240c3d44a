// Stand-in for the Facebook SDK 6 (FB, FBResult): it initialises, but the user is never signed in.
using UnityEngine;
using UnityEngine.StandIn;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	static readonly Object _clock = new Object();

	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	// Initialising succeeds on the next timer tick; no Facebook dialog ever hides the game, so onHideUnity is not called.
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		Timers.Add(_clock, 0, () =>
		{
			if (onInitComplete != null)
				onInitComplete();
		});
	}

	public static void Init(InitDelegate onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, HideUnityDelegate onHideUnity, string authResponse)
	{
		Init(onInitComplete, onHideUnity);
	}

	// Answers on the next timer tick that the login was cancelled: nobody signs in here.
	public static void Login(string scope, FacebookDelegate callback)
	{
		Timers.Add(_clock, 0, () =>
		{
			if (callback != null)
				callback(new FBResult("{\"is_logged_in\":" + (IsLoggedIn ? "true" : "false") + ",\"user_id\":\"" + UserId + "\",\"access_token\":\"" + AccessToken + "\",\"cancelled\":true}", "Login cancelled for scope '" + scope + "'"));
		});
	}

	public static void Logout()
	{
	}

	public static void ActivateApp()
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	// FacebookManager.cs has `using UnityEngine.SocialPlatforms;` but uses no type of it; a using needs the namespace to exist.
	internal static class NamespacePlaceholder
	{
	}
}
