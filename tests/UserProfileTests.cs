/*
 * Runs User and UserTransport against a local GameServer, whose address reaches them through the
 * GAME_SERVER_URL environment variable. The transport component sits on a Logic object, and the
 * stored profile is emptied for each test. Requests finish over engine frames, so Until pumps
 * frames while tests wait on onSave, onLogin or onLoad callbacks, and Stored reads back the
 * profile JSON kept in HelloPrefs. The tests cover local saves, server saves and loads, a refused
 * token, merging at login and a non-JSON answer.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public class UserProfileTests : WorldTest
{
	const string Token = "YOUR_FACEBOOK_TEST_ACCESS_TOKEN"; // the editor login's token (User.Login)
	readonly GameServer _server = new GameServer();

	public UserProfileTests()
	{
		_server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Url);
		new GameObject("Logic").AddComponent<UserTransport>();
		HelloPrefs.SetString("userdata", string.Empty); // HelloPrefs keeps its values in memory across tests
	}

	public override void Dispose()
	{
		base.Dispose();
		// Unsets the address before the server it names is stopped.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		_server.Dispose();
	}

	static void Until(Func<bool> pDone)
	{
		// Pumps at most 100 frames; after that the assert fails the test rather than letting it
		// hang.
		for (int i = 0; i < 100 && !pDone(); i++) EngineLoop.Frame();
		Assert.True(pDone());
	}

	static User LogIn(User pUser)
	{
		int saves = 0;
		string login = null;
		pUser.onSave = r => saves++;
		pUser.onLogin = m => login = m;
		pUser.Login();
		// Login is done once onLogin has reported and the profile has been saved exactly once.
		Until(() => login != null && saves == 1);
		Assert.Equal("success", login);
		return pUser;
	}

	static void SaveAndWait(User pUser, Action pChange)
	{
		bool saved = false;
		pUser.onSave = r => saved = true;
		pChange();
		Until(() => saved);
	}

	static Hashtable Stored() { return (Hashtable)MiniJSON.jsonDecode(HelloPrefs.GetString("userdata")); }

	[Fact]
	public void ProfileIsSavedAndLoadedLocallyWhenNotLoggedIn()
	{
		User user = new User();
		user.Add(40);
		user.Add(User.Item.ship1);
		user.Add(User.Item.boost, 2);
		// world1 gets 120 and then 80: Get keeps the higher, 120, while TotalScore counts both,
		// 200.
		user.Add(User.Item.world1, 120);
		user.Add(User.Item.world1, 80);
		User loaded = new User();
		loaded.Init();
		Assert.False(loaded.IsLoggedIn);
		Assert.Equal(40, loaded.Coins);
		Assert.True(loaded.Has(User.Item.ship1));
		Assert.False(loaded.Has(User.Item.ship2));
		Assert.Equal(2, loaded.Get(User.Item.boost));
		Assert.Equal(120, loaded.Get(User.Item.world1));
		Assert.Equal(200, loaded.TotalScore);
	}

	[Fact]
	public void LoggedInProfileIsSavedToAndLoadedFromTheServer()
	{
		User user = LogIn(new User());
		SaveAndWait(user, () => user.Add(30));
		// With no coins in the local copy, the 30 coins loaded can only come from the server.
		HelloPrefs.SetString("userdata", "{\"accessToken\":\"" + Token + "\"}"); // a local copy with the token only
		User loaded = new User();
		Hashtable answer = null;
		loaded.onLoad = r => answer = r;
		loaded.Init();
		Until(() => answer != null);
		Assert.True(loaded.IsLoggedIn);
		Assert.Equal(30, loaded.Coins);
	}

	[Fact]
	public void ProfileWhoseBase64HoldsAPlusIsSavedAndLoadedBackWhole()
	{
		UserData data = new UserData();
		data.AccessToken = Token + "~~~"; // '~' (0x7E) makes a '+' in the base64, whatever the keys' order
		data.Coins = 30;
		Hashtable saved = null, loaded = null;
		UserTransport.Save(data, r => saved = r);
		Until(() => saved != null);
		UserTransport.Get(data, r => loaded = r);
		Until(() => loaded != null);
		Assert.Equal(true, saved["success"]);
		// The JSON number comes back boxed, so it is converted before comparing.
		Assert.Equal(30, Convert.ToInt32(loaded["coins"]));
	}

	[Fact]
	public void RefusedTokenIsClearedOnLoadAndTheProfileKeptLocally()
	{
		_server.Refuse(Token);
		HelloPrefs.SetString("userdata", "{\"accessToken\":\"" + Token + "\",\"coins\":5}");
		User user = new User();
		Hashtable answer = null;
		user.onLoad = r => answer = r;
		user.Init();
		Until(() => answer != null);
		Assert.Equal("invalid access token", answer["reason"]);
		Assert.False(user.IsLoggedIn);
		Assert.Equal(5, user.Coins);
		// The refused token is also wiped from the stored profile, while the coins stay.
		Assert.Equal("", Stored()["accessToken"]);
	}

	[Fact]
	public void EditorLoginMergesTheServersProfile()
	{
		User first = LogIn(new User());
		SaveAndWait(first, () => first.Add(User.Item.world2, 500));
		SaveAndWait(first, () => first.Add(200));
		// Empties the local copy so the second user starts logged out with its own profile.
		HelloPrefs.SetString("userdata", string.Empty);
		User user = new User();
		user.Add(50);
		user.Add(User.Item.world2, 300);
		Assert.False(user.IsLoggedIn);
		LogIn(user);
		Assert.True(user.IsLoggedIn);
		// On merge, coins add (200 on the server + 50 local = 250), world2 keeps the higher score
		// (500), and TotalScore is 500 + 300 = 800.
		Assert.Equal(250, user.Coins);
		Assert.Equal(500, user.Get(User.Item.world2));
		Assert.Equal(800, user.TotalScore);
		Assert.Equal(250, Convert.ToInt32(Stored()["coins"]));
	}

	[Fact]
	public void MalformedAnswerIsAnError()
	{
		// Port 0 makes the system pick a free port; the probe stops again so HttpListener can take
		// that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		using (HttpListener down = new HttpListener())
		{
			down.Prefixes.Add(url);
			down.Start();
			// Answers one request with HTML instead of JSON.
			down.BeginGetContext(ar => {
				HttpListenerContext c = down.EndGetContext(ar);
				byte[] b = Encoding.UTF8.GetBytes("<html>maintenance</html>");
				c.Response.OutputStream.Write(b, 0, b.Length);
				c.Response.Close();
			}, null);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			UserData data = new UserData();
			data.AccessToken = Token;
			Hashtable ok = null, error = null;
			UserTransport.Get(data, r => ok = r, r => error = r);
			// Either callback ends the wait, and only the error callback may have fired.
			Until(() => error != null || ok != null);
			Assert.Null(ok);
			Assert.Equal(false, error["success"]);
			Assert.Equal("Malformed JSON response: <html>maintenance</html>", error["reason"]);
		}
	}
}
