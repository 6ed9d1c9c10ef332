// Stand-in for the Prime31 Facebook plugin for Android (FacebookAndroid, FacebookManager, FacebookSessionLoginBehavior,
// Prime31.P31Error): there is no Facebook here, so there is never a session and a login fails through loginFailedEvent.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class P31Error
	{
		public string message { get; set; }
		public override string ToString() { return message; }
	}
}

public enum FacebookSessionLoginBehavior { SSO_ONLY }

#pragma warning disable 0067 // no session ever opens
public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;

	internal static void LoginFailed(string pMessage) { if (loginFailedEvent != null) loginFailedEvent(new Prime31.P31Error { message = pMessage }); }
}

public static class FacebookAndroid
{
	public static void init(bool printKeyHash) { }
	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior) { }
	public static void loginWithReadPermissions(string[] permissions) { FacebookManager.LoginFailed("no Facebook on this machine"); }
	public static string getAccessToken() { return string.Empty; }
	public static bool isSessionValid() { return false; }
	// No session, so no dialog opens.
	public static void showFacebookShareDialog(Dictionary<string, object> parameters) { }
}
