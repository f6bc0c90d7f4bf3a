/*
 * Wraps the Facebook Unity SDK in static calls. Init must run before Login, which requests
 * profile, email and friends read permissions.
 */
using UnityEngine;

using System.Collections.Generic;

using Facebook.Unity;

public class FacebookWrapper {

	static InitDelegate OnFBInitComplete = delegate() {
		Debug.Log("FB Init Completed");
	};


	public static void Init() {
		FB.Init(OnFBInitComplete);
	}


	/// <summary>
	/// The callback may be left null when the caller does not need the login result.
	/// </summary>
	public static void Login(FacebookDelegate<ILoginResult> callback = null) {
		Debug.Log("Login");
		var perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, callback);
	}


	public static string GetAppId(){
		return FB.AppId;
	}
}
