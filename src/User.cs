using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class User
{
    public static string[] facebookReadPermissions = new string[]{"email"};
	public static string[] facebookWritePermissions = new string[]{"publish_actions"};
	
	
    /// <summary>
    /// Membership in these three lists decides how Add, Get and Has route an item, and UserData
    /// only restores items listed here. Item.coins is in none of them and is handled separately.
    /// </summary>
    public static List<Item> shipItems = new List<Item>(new Item[] {Item.startShipLevel1, Item.startShipLevel2, Item.startShipLevel3, Item.ship1, Item.ship2, Item.ship3, Item.ship4});

    public static List<Item> worldItems = new List<Item>(new Item[] {Item.world0, Item.world1, Item.world2, Item.world3, Item.world4});
    public static List<Item> powerupItems = new List<Item>(new Item[] {Item.shield, Item.boost, Item.slowmo, Item.magnet, Item.recolor, Item.score2x});
	
	//fetch
	public UserTransport.RequestDelegate onLoad;
	//save
    public UserTransport.RequestDelegate onSave;
	public UserTransport.RequestDelegate onError;
	public FacebookDelegate onLogin;
	public FacebookDelegate onLoginError;
	public FacebookDelegate onLogout;
	
		
	private UserData mData;
	
	public User()
	{
		mData = new UserData();
			
		// The Facebook plugin is only started on a device. In the editor, Login takes its own path
		// without Facebook.
		if(!Application.isEditor)
		{
			FacebookAndroid.init(true);	
		}
	}
	
	public void Init()
	{
		// A backend fetch starts only when stored data exists and still counts as logged in.
		// Otherwise the stored profile is all there is.
		if(!string.IsNullOrEmpty( HelloPrefs.GetString("userdata", string.Empty) ))
        {
            D.Log("Init: stored userdata found");
			mData.FromJSONString( HelloPrefs.GetString("userdata", "{}") );
			if(mData.IsLoggedIn)
			{
				Load();
			}
		}
	}
	
	/// <summary>
	/// When logged in, the profile is replaced by the backend response in OnLoad. Otherwise it is
	/// reloaded from the local copy, which becomes empty defaults if nothing is stored.
	/// </summary>
	public void Load ()
	{
		if (mData.IsLoggedIn)
		{
			UserTransport.Get(mData, OnLoad, OnError);
		} else {
			mData.FromJSONString(HelloPrefs.GetString("userdata", "{}"));				
        }
    }
	
	public void Save ()
	{
		if(mData.IsLoggedIn)
		{
			UserTransport.Save(mData, OnSave, OnError);	
		}
		// The local copy is always written, even when a backend save was started. It includes the
		// access token and any pending last run.
		HelloPrefs.SetString ("userdata", mData.AsJSONString);
        D.Log("User.Save: userdata stored");
    }
	
	private void OnLoad (Hashtable response)
	{
		// A rejected token clears the token and saves. IsLoggedIn is now false, so that save only
		// writes locally. Any other response replaces the whole profile, and onLoad fires in both
		// cases.
		if(response.ContainsKey("success") && !Convert.ToBoolean( response["success"] )
			&& response.ContainsKey("reason") && ((string)response["reason"]).Equals("invalid access token"))
		{
			//we should not be connected anymore
			mData.AccessToken = string.Empty;
			//re-store data
			Save();
		} else {
			mData.FromJSON(response);
		}
		
		if(onLoad!=null) onLoad(response);
	}
	
	private void OnSave (Hashtable response)
	{
        // When lastScoreInserted is true, lastBadge must be present and must name a Badge member,
        // because Enum.Parse matches by name.
        Debug.Log("User.OnSave: "+ MiniJsonExtensions.toJson(response));
        //if we have some score save
        if (response.ContainsKey("lastScoreInserted") && Convert.ToBoolean(response["lastScoreInserted"]))
            mData.LastBadge = (Badge)System.Enum.Parse(typeof(Badge), (string)response["lastBadge"]);

        // The last run is sent with every save until a response arrives. It is cleared here and in
        // OnError, so it is not resent on the next save.
        mData.ClearLastRun();
		if(onSave!=null) onSave(response);
	}
	
	private void OnError (Hashtable response)
	{
        Debug.LogError("User.OnError: "+ MiniJsonExtensions.toJson(response));
        //check if token got invalidated
        if (response.ContainsKey ("reason") && ((string)response ["reason"]).Equals("invalid access token")) {
			//we should not be connected anymore
			mData.AccessToken = string.Empty;
		}
        mData.ClearLastRun();
        if (onError!=null) onError(response);
	}

	public void Login()
	{
        Debug.Log("User::Login::1");
        // Does nothing if already logged in.
        if (!mData.IsLoggedIn) 
		{
			if(Application.isEditor)
			{
                Debug.Log("User::Login::1-2");
                mData.AccessToken = "YOUR_FACEBOOK_TEST_ACCESS_TOKEN";
				UserTransport.Get(mData, OnLoginLoad, OnError);
			} else {
                Debug.Log("User::Login::1-3");
                FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
				// Both handlers are removed again in whichever callback fires first.
				FacebookManager.sessionOpenedEvent += OnLoginSuccess;
				FacebookManager.loginFailedEvent += OnLoginError;
				FacebookAndroid.loginWithReadPermissions(facebookReadPermissions);
			}
		}
	}

	private void OnLoginSuccess()
	{
        Debug.Log("User.OnLoginSuccess: ");
		FacebookManager.sessionOpenedEvent -= OnLoginSuccess;
		FacebookManager.loginFailedEvent -= OnLoginError;
		
		mData.AccessToken = FacebookAndroid.getAccessToken();
		UserTransport.Get(mData, OnLoginLoad, OnError);
	}
	
	private void OnLoginLoad(Hashtable response)
	{
        Debug.Log("User.OnLoginLoad: " + MiniJsonExtensions.toJson(response));
        // On a backend failure the local profile is kept and saved, and onLogin still reports
        // "success". On success, backend values are merged into the local ones.
        if (response.ContainsKey("success") && !Convert.ToBoolean(response["success"]))
        {
            if (response.ContainsKey("reason") && ((string)response["reason"]).Equals("invalid access token"))
            {
                mData.AccessToken = string.Empty;
            }
            Save();
        } else 
        {
            //merge 
            mData.MergeWithJSON(response);
            //save
            Save();
        }
		if (onLogin!=null) onLogin("success");
    }
	
	private void OnLoginError (Prime31.P31Error error)
	{
        Debug.Log("User.OnLoginError: "+error);
        FacebookManager.sessionOpenedEvent -= OnLoginSuccess;
		FacebookManager.loginFailedEvent -= OnLoginError;
		
		if (onLoginError!=null) onLoginError(error.message);
	}

	public bool IsLoggedIn
	{
		get
		{
			return mData.IsLoggedIn;
		}
	}

	/// <summary>
	/// Add the specified item. Does not substract coins for you, so use your shop for 
	/// that, or modify it as needed
	/// </summary>
	/// <param name='item'>
	/// Item.
	/// </param>
	public void Add(Item item)
	{
		// The lists are checked in order. An item in no list, other than coins, is silently
		// ignored.
		if(shipItems.Contains(item))
		{
			mData.AddShip(item);
			Save();
			return;
		}
		
		if(worldItems.Contains(item))
		{
			// A new world gets score 0, which counts as available (score > -1). It also records a
			// run of 0 that the next save sends.
			mData.AddWorld(item,0);
			Save();
			return;
		}
		
		if(powerupItems.Contains(item))
		{
			Debug.LogWarning("User.Add: You should use overload with \"int level\" argument when adding a powerup! I'm adding "+item+" on level 1.");
			Add(item,1);
			return;
		}
		
		if(item == Item.coins)
		{
			Debug.LogError("User.Add: You need to use overload with \"int coins\" argument!");
			return;
		}
	}
	
	public void Add(Item powerUpOrWorld, int levelOrScore)
	{
		if(powerupItems.Contains(powerUpOrWorld))
		{
			mData.AddPowerUp(powerUpOrWorld,levelOrScore);
			Save();
			return;
		}
		
		if(worldItems.Contains(powerUpOrWorld))
		{
			mData.AddWorld(powerUpOrWorld,levelOrScore);
            // TotalScore adds every run, while the world keeps only its best. For example, runs of
            // 100 and 40 give a best of 100 and a total of 140.
            mData.TotalScore += levelOrScore;
			Save();
			return;
		}
		
		Debug.LogError("User.Add: Trying to purchase non-powerup item using overload with \"level\" parameter");

	}
	
	/// <summary>
	/// No range check. Sub can take coins below zero, so callers must check the balance first.
	/// </summary>
	public void Add(int pAmount)
    {
        mData.Coins += pAmount;
        Save();
    }

    /// <summary>
    /// Substract the specified pAmount of coins.
    /// </summary>
    /// <param name='pAmount'>
    /// P amount.
    /// </param>
    public void Sub(int pAmount)
	{
        mData.Coins -= pAmount;
        Save();
    }
	
	/// <summary>
	/// Gets or sets the number of coins.
	/// Please use AddCoins()/SubCoins() to modify coins generaly!
	/// </summary>
	/// <value>
	/// The coins.
	/// </value>
	public int Coins
	{
		get { return mData.Coins; }
		set { 
            Debug.LogWarning("User.set.Coins: Please use AddCoins/SubCoins to modify amount of Coins");
			mData.Coins = value;
			Save();
		}
	}
	
	public void AddLives(int pAmount)
	{
        mData.Lives += pAmount;
        Save();
	}

	public void SubLives(int pAmount)
	{
        mData.Lives -= pAmount;
        Save();
    }
	
	/// <summary>
	/// Gets or sets the number of lives
	/// Please use AddLives()/SubLives() to modify number of lives generaly!
	/// </summary>
	/// <value>
	/// The lives.
	/// </value>
	public int Lives
	{
		get { return mData.Lives; }
		set { 
            Debug.LogWarning("User.set.Lives: Please use AddLives/SubLives to modify amount of Lives");
			mData.Lives = value;
			Save();
		}
	}
	
	/// <summary>
	/// Returns amount of coins, item exp or item amount
	/// Use when needing to query how many levels of item user has. Works for exp as well as for amount based items
	/// </summary>
	public int Get(Item item)
	{
		// Returns -1 for ships and for items outside every list. A missing world or power-up
		// returns 0.
		if(item == Item.coins) return mData.Coins;
		if(powerupItems.Contains(item)) return mData.GetPowerUp(item);
		if(worldItems.Contains(item)) return mData.GetWorld(item);
		Debug.LogWarning("User.Get: You cannot Get item "+item+"! Try User.Has instead");
		return -1;
	}
	
	/// <summary>
	/// Determines whether this User has the specified powerup item.
	/// Use when needing to query whether user owns powerUp, world or ship
	/// </summary>
	public bool Has(Item item)
	{
		if(item == Item.coins) return mData.Coins>0;
		if(powerupItems.Contains(item)) return mData.HasPowerUp(item);
		if(shipItems.Contains(item)) return mData.HasShip(item);
		if(worldItems.Contains(item)) return mData.HasWorld(item);
		Debug.Log("User.Has: You cannot ask if user Has item "+item+"! Please contact cyrino!");
		return false;
	}
		
	public Badge LastBadge
	{
		get { return mData.LastBadge; }
	}
	
	public int TotalScore
	{
		get { return mData.TotalScore; }
	}
	
	/// <summary>
	/// Time.time counts seconds from game start. Starting at 0 means no share succeeds in the first
	/// 10 s of play.
	/// </summary>
	private float lastShare = 0;
	
	/// <summary>
	/// Share on FB
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='image'>
	/// Image url.
	/// </param>
	public void Share(string message, string image, string link)
	{
		//can't share more than once in 10s
		if(Time.time-lastShare<10.0f) return;

		// Set before the dialog opens, so a cancelled share still blocks sharing for 10 s.
		lastShare = Time.time;
		
		Dictionary<string,object> pars = new Dictionary<string, object>();
		pars.Add("description",message);
		pars.Add("picture",image);
		pars.Add("link",link);
		
		FacebookAndroid.showFacebookShareDialog(pars);		
	}

    public delegate void FacebookDelegate(string message = "");
    /// <summary>
    /// Member names are used as JSON keys for storage and the backend. Renaming a member orphans
    /// saved values.
    /// </summary>
    public enum Item
	{
		coins,
		startShipLevel1,
		startShipLevel2,
		startShipLevel3,
		ship1,
		ship2,
		ship3,
		shield,
		boost,
		slowmo,
		magnet,
		recolor,
		score2x,
		world0,
		world1,
		world2,
		world3,
		ship4,
		world4
    }

    /// <summary>
    /// Read from the backend by name, so names must match what the backend sends.
    /// </summary>
    public enum Badge
    {
        none,
        gold,
        silver,
        bronze,
        cool,
        hot
    }

}
