/*
 * Debug screen for the User class. Start wires its load, save and login callbacks before Init.
 * OnGUI stacks buttons and read-only fields, one row per Rectangle read, each calling User to log
 * in, load, save or change boost, score and coins.
 */
using System.Collections;
using UnityEngine;
public class Test : MonoBehaviour {

	private User mUser;

	private void Start() {

		mUser = new User();
		mUser.onLoad = OnLoad;
		mUser.onSave = OnSave;
		mUser.onLogin = OnLogin;
		mUser.Init();
	}

	private void OnLoad(Hashtable response) {
		Debug.Log("Test.OnLoad: ");
		Debug.Log("COINS: " + mUser.Coins);
	}
	
	private void OnSave(Hashtable response) {
		Debug.Log("Test.OnSave: " + response.ToString());
	}
	
	private void OnLogin(string response) {
		Debug.Log("Test.OnLogin: ");
	}

	private int mY;

	private void OnGUI() {

		// Starts one row above the top, so the first Rectangle read, which adds a row before
		// building the rect, lands at y 0.
		mY = -Screen.width / 12;

		if(GUI.Button(Rectangle, mUser.IsLoggedIn ? "Connected to FB" : "Connect to FB")) {
			mUser.Login();
		}

		if(GUI.Button(Rectangle, "Load Data")) {
			mUser.Load();
		}

		if(GUI.Button(Rectangle, "Save Data")) {
			mUser.Save();
		}

		if(GUI.Button(Rectangle, "Level up Boost powerup")) {
			mUser.Add(User.Item.boost, mUser.Get(User.Item.boost)+1);
		}
		if(GUI.Button(Rectangle, "Level up Boost powerup")) {
			mUser.Add(User.Item.boost, mUser.Get(User.Item.boost)+1);
		}

		if(GUI.Button(Rectangle, "Random Score on World 0")) {

			// Random.value ranges from 0 to 1 inclusive, so the score ranges from 0 to 10000.
			int s = Mathf.FloorToInt(Random.value * 10000f);
			mUser.Add(User.Item.world0, s);
		}

		if(GUI.Button(Rectangle, "Add 1000 coins")) {
			mUser.Add(1000);
		}
		
		GUI.TextField(Rectangle, "Boost Level: " + mUser.Get(User.Item.boost));
		GUI.TextField(Rectangle, "Score World 0: " + mUser.Get(User.Item.world0));
		GUI.TextField(Rectangle, "Total Score: " + mUser.TotalScore);
		GUI.TextField(Rectangle, "Coins: " + mUser.Coins);
	}

	/// <summary>
	/// Each read advances mY: at width 1200, rows are 100 apart and 97 high, leaving a 3-pixel gap.
	/// </summary>
	private Rect Rectangle { get { return new Rect(10, mY += Screen.width / 12, Screen.width - 20, Screen.width / 12 - 3); } }
}
