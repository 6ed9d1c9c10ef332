/*
 * Holds one player's coins, lives, total score, owned ships, power-ups and worlds, Facebook access
 * token and the most recent world run, and converts them to and from a JSON hashtable. FromJSON
 * replaces the whole state from stored or backend JSON, while MergeWithJSON adds backend counts
 * onto local ones and keeps the larger item values. Owned items sit in flat lists searched by item
 * type, and the Add methods update an existing entry before appending, so each type appears at
 * most once. AddWorld marks a pending last run, which AsJSONString sends until ClearLastRun,
 * FromJSON or MergeWithJSON clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class UserData 
{	
	//types of users
	//1. we know nothing about (DO NOT WANNA)
	//2. connected via FB (CAN WANNA, CAN HAVE)
	private enum RegistrationType
	{
		NOT_CONNECTED,
		CONNECTED_TO_FACEBOOK
	}
	
	/// <summary>
	/// Set by the AccessToken setter and FromJSON, but IsLoggedIn recomputes and overwrites it on
	/// every call.
	/// </summary>
	private RegistrationType mRegistrationType;
	
	//Coins
	private int mCoins;
	
	private List<Ship> mOwnedShips;
	private List<PowerUp> mOwnedPowerUps;
	private List<World> mOwnedWorlds;
	
	/// <summary>
	/// While true, AsJSONString adds lastWorld and lastScore taken from the two fields below.
	/// </summary>
	private bool mAddLastRun;
	private User.Item mLastWorld;
	private int mLastScore;
	private int mTotalScore;
	private User.Badge mLastBadge;
	private string mAccessToken = string.Empty;
	private int mLives;
	
	public UserData()
	{
		mOwnedShips = new List<Ship>();
        mOwnedPowerUps = new List<PowerUp>();
        mOwnedWorlds = new List<World>();
        mAddLastRun = false;
		mTotalScore = 0;
        mLives = 0;
    }
	
	/// <summary>
	/// Re-adding an owned ship only sets its available flag back to true; otherwise a new available
	/// Ship is appended.
	/// </summary>
	public void AddShip( User.Item shipType )
	{
		//the best would be to have a dictionary and use shipType as key
		foreach(Ship s in mOwnedShips)
		{
			if(s.type == shipType)
			{
				s.available = true;
				return;
			}
		}
		//putting this out of foreach
		mOwnedShips.Add( new Ship(shipType) );
	}
	
	public bool HasShip( User.Item shipType )
	{
		//the best would be to have a dictionary and use shipType as key
		foreach(Ship s in mOwnedShips)
		{
			if(s.type == shipType)
			{
				return s.available;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Records the last run even when the world already exists. The Score setter keeps the best, so
	/// with best 120, AddWorld(world1, 80) leaves score 80 and bestScore 120.
	/// </summary>
	public void AddWorld( User.Item worldType, int score )
	{
		LastRun (worldType, score);
		foreach(World w in mOwnedWorlds)
		{
			if(w.type == worldType)
			{
				w.Score = score;
				return;
			}
		}
		//putting this out of foreach
		mOwnedWorlds.Add( new World(worldType, score) );
	}
	
	/// <summary>
	/// Returns the best score, not the latest one, and 0 for a world not owned, which matches an
	/// owned world whose best is 0.
	/// </summary>
	public int GetWorld( User.Item type )
	{
		foreach(World w in mOwnedWorlds)
		{
			if(w.type == type)
			{
				return w.bestScore;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// True only when the world's latest score is above -1, so an entry added with -1 exists but
	/// reports false.
	/// </summary>
	public bool HasWorld( User.Item type )
	{
		foreach(World w in mOwnedWorlds)
		{
			if(w.type == type)
			{
				return w.available;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Overwrites the level rather than adding to it, so a lower value lowers an owned power-up.
	/// </summary>
	public void AddPowerUp( User.Item type, int level )
	{
		PowerUp p = new PowerUp(type, level);
		foreach(PowerUp pu in mOwnedPowerUps)
		{
			if(pu.type == p.type)
			{
				pu.level = p.level;
				return;
			}
		}
		//putting this out of foreach
		mOwnedPowerUps.Add( p );
	}
	
	public int GetPowerUp( User.Item type )
	{
		foreach(PowerUp pu in mOwnedPowerUps)
		{
			if(pu.type == type)
			{
				return pu.level;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// An entry with level 0 or less counts as not owned.
	/// </summary>
	public bool HasPowerUp( User.Item type )
	{
		foreach(PowerUp pu in mOwnedPowerUps)
		{
			if(pu.type == type)
			{
				return pu.level>0;
			}
		}
		return false;
	}

    public int Coins
    {
        get { return mCoins; }
        set { mCoins = value; }
    }

	public int Lives
    {
        get { return mLives; }
        set { mLives = value; }
    }

    private class Ship
	{
		public User.Item type;
		public bool available;

		public Ship( User.Item t )
		{
			type = t;
			available = true;
		}
	}

	private class PowerUp
	{
		public User.Item type;
		public int level;
		
		public PowerUp( User.Item t, int l = 1 )
		{
			type = t;
			level = l;
		}
	}

	private class World
	{
		public User.Item type;
		public int score;
		public int bestScore;

		public World( User.Item t, int s )
		{
			type = t;
			score = s;
			bestScore = s;
		}
		
		public bool available {
			get { return score>-1;}
		}
		
		public int Score 
		{
			set {
				score = value;
				// Keeps bestScore as the maximum ever set; the first value comes from the
				// constructor.
				bestScore = bestScore>score?bestScore:score;
			}
		}
	}
	
	public string AccessToken 
	{ 
		set 
		{
			mAccessToken = value;
			// An empty token does not reset the registration type here; IsLoggedIn handles that on
			// its next call.
			if(!string.IsNullOrEmpty(mAccessToken)) mRegistrationType = RegistrationType.CONNECTED_TO_FACEBOOK;
		}
		
		get { return mAccessToken; }
	}
	
	/// <summary>
	/// In the editor any non-empty token counts as logged in; on a device the Facebook session must
	/// also be valid. Each call rewrites mRegistrationType.
	/// </summary>
	public bool IsLoggedIn 
	{ 
		get	
		{
            Debug.Log("UserData::IsLoggedIn::1");
            if (!string.IsNullOrEmpty(mAccessToken))
			{
				if(Application.isEditor)
				{
                    Debug.Log("UserData::IsLoggedIn::3");
                    mRegistrationType = RegistrationType.CONNECTED_TO_FACEBOOK;
				} else {
                    Debug.Log("UserData::IsLoggedIn::4");
                    mRegistrationType = FacebookAndroid.isSessionValid() ? RegistrationType.CONNECTED_TO_FACEBOOK : RegistrationType.NOT_CONNECTED;	
				}
			} else {
                Debug.Log("UserData::IsLoggedIn::2");
                mRegistrationType = RegistrationType.NOT_CONNECTED;
			}
			return mRegistrationType == RegistrationType.CONNECTED_TO_FACEBOOK; 
		} 
	}
	
	public int TotalScore
	{
		get { return mTotalScore; }
		set { mTotalScore = value; }
	}
	
	public User.Badge LastBadge
	{
		get { return mLastBadge; }
		set { mLastBadge = value; }
	}
	
	private void LastRun (User.Item world, int score)
	{
		mAddLastRun = true;
		mLastWorld = world;
		mLastScore = score;
	}

	public string AsBase64String 
	{
		get 
		{
            // UTF-8 bytes of the same JSON that AsJSONString produces, encoded as Base64.
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.AsJSONString));
		}
	}
	
	/// <summary>
	/// Returns string that serializes user to JSON compatible with Leaderboard
	/// Meant to be the only way to send user data to the backend
	/// </summary>
	/// <returns>JSON</returns>
	public string AsJSONString
	{
		// Keys are the item enum names: ships map to their available flag, power-ups to their
		// level, worlds to their best score.
		get
		{
			Hashtable h = new Hashtable();
			
			h["accessToken"] = mAccessToken;
			h["coins"] = mCoins;
			h["lives"] = mLives;
			h["totalScore"] = mTotalScore;
			
			foreach(Ship s in mOwnedShips)
			{
				h[s.type.ToString()] = s.available;
			}
			
			foreach(PowerUp pu in mOwnedPowerUps)
			{
				h[pu.type.ToString()] = pu.level;
			}
			
			foreach(World w in mOwnedWorlds)
			{
				h[w.type.ToString()] = w.bestScore;
			}

            if (mAddLastRun)
			{
                h["lastWorld"] = mLastWorld.ToString();
                h["lastScore"] = mLastScore;
            }

            return MiniJsonExtensions.toJson(h);
		}
	}
	
	public void FromJSONString(string jsonString)
	{
		// A decoded value that is not a JSON object becomes null through the as cast, and FromJSON
		// treats null as an empty object.
		FromJSON (MiniJSON.jsonDecode (jsonString) as Hashtable);
	}
	
	public void FromJSON(Hashtable json)
	{
		//resolving reg type
		if(json==null) json = new Hashtable();
		
		// When an fbuid is present, the device build takes the token from the Facebook plugin and
		// ignores any accessToken in the JSON.
		if(json.ContainsKey ("fbuid") && !string.IsNullOrEmpty((string) json["fbuid"] ) )
		{
			mRegistrationType = RegistrationType.CONNECTED_TO_FACEBOOK;
			if(Application.isEditor)
			{
				if(json.ContainsKey ("accessToken") && !string.IsNullOrEmpty((string) json["accessToken"] ) )
				{
					mAccessToken = (string) json["accessToken"];
				}
			} else {
				mAccessToken = FacebookAndroid.getAccessToken();
			}
		} 
		else if(json.ContainsKey ("accessToken") && !string.IsNullOrEmpty((string) json["accessToken"] ) )
		{
			//FB token
			mRegistrationType = RegistrationType.CONNECTED_TO_FACEBOOK;
			mAccessToken = (string) json["accessToken"];
		}
		else {
			//no fbuid or token -> not connected
			mRegistrationType = RegistrationType.NOT_CONNECTED;
			mAccessToken = string.Empty;
		}
		
		// Missing counters fall back to 0, so an empty object resets coins, lives and total score.
		mCoins = json.ContainsKey ("coins") ? Convert.ToInt32(json["coins"]) : 0;
		mLives = json.ContainsKey ("lives") ? Convert.ToInt32(json["lives"]) : 0;
		mTotalScore = json.ContainsKey ("totalScore") ? Convert.ToInt32(json["totalScore"]) : 0;
		
		// New lists discard every previously owned item, which makes this a full replace rather
		// than a merge.
		mOwnedShips = new List<Ship>();
		mOwnedWorlds = new List<World>();
		mOwnedPowerUps = new List<PowerUp>();
		
		//add items stored in userdata
		//allow adding only items we currently support
		foreach(User.Item s in User.shipItems)
		{
			if(json.ContainsKey(s.ToString()) && Convert.ToBoolean(json[s.ToString()]))
			{
				AddShip(s);
			}
		}
		
		foreach(User.Item s in User.worldItems)
		{
			// A stored score of -1 is skipped, so that world is not owned after loading.
			if(json.ContainsKey(s.ToString()) && Convert.ToInt32(json[s.ToString()])>-1)
			{
				AddWorld(s,Convert.ToInt32(json[s.ToString()]));
			}
		}
		
		foreach(User.Item s in User.powerupItems)
		{
			if(json.ContainsKey(s.ToString()))
			{
				AddPowerUp(s,Convert.ToInt32(json[s.ToString()]));
			}
		}
		
		// Needed because each AddWorld call above marked a last run; without this, loaded data
		// would be sent again as a new run.
		mAddLastRun = false;
	}
	
	/// <summary>
	/// Counters are summed, so local coins 5 and backend coins 10 become 15. Item values keep the
	/// larger of the local and backend ones.
	/// </summary>
	public void MergeWithJSON(Hashtable json)
	{
        if (json == null) json = new Hashtable();
        
        //add the values from the backend to the stored ones
		mCoins += json.ContainsKey ("coins") ? Convert.ToInt32(json["coins"]) : 0;
		mLives += json.ContainsKey ("lives") ? Convert.ToInt32(json["lives"]) : 0;
		mTotalScore += json.ContainsKey ("totalScore") ? Convert.ToInt32(json["totalScore"]) : 0;
		
		if(mOwnedShips == null) mOwnedShips = new List<Ship>();
		if(mOwnedWorlds == null) mOwnedWorlds = new List<World>();
		if(mOwnedPowerUps == null) mOwnedPowerUps = new List<PowerUp>();
		
		//add items stored in userdata
		//allow adding only items we currently support
		foreach(User.Item s in User.shipItems)
		{
			if(json.ContainsKey(s.ToString()) && Convert.ToBoolean(json[s.ToString()]))
			{
				AddShip(s);
			}
		}
		
		foreach(User.Item s in User.worldItems)
		{
			if(json.ContainsKey(s.ToString()) && Convert.ToInt32(json[s.ToString()])>-1)
			{
                // A world owned locally with best 50 and 80 from the backend is updated to 80;
                // with 30 from the backend the local entry is left unchanged.
                if(HasWorld(s))
                {
                    //take bigger 
                    int storedOne = GetWorld(s);
                    int onTheWeb = Convert.ToInt32(json[s.ToString()]);
                    if(onTheWeb>storedOne)
                        AddWorld(s,onTheWeb);
                    
                    //do nothing as we already have the data in there
                } else {
                    //we are missing this world -> add it!
                    AddWorld(s,Convert.ToInt32(json[s.ToString()]));
                }				
			}
		}
		
		foreach(User.Item s in User.powerupItems)
		{
			if(json.ContainsKey(s.ToString()))
			{
				// A local entry at level 0 fails this check, so the backend value replaces it even
				// when lower.
				if(HasPowerUp(s))
                {
                    //take bigger 
                    int storedOne = GetPowerUp(s);
                    int onTheWeb = Convert.ToInt32(json[s.ToString()]);
                    if(onTheWeb>storedOne)
                        AddPowerUp(s,onTheWeb);
                    
                    //do nothing as we already have the data in there
                } else {
                    //we are missing this powerup -> add it!
                    AddPowerUp(s,Convert.ToInt32(json[s.ToString()]));
                }
			}
		}
			// Clears the last run that the AddWorld calls in the loop above marked.
			mAddLastRun = false;
	}
	
	/// <summary>
	/// Drops the pending last run so it is not sent again with the next save.
	/// </summary>
	public void ClearLastRun()
	{
		mAddLastRun = false;
	}

}
