using UnityEngine;

public class PlayerInfo
{
    public GameSessionInfo currentSession;
	
	public User user;

    /// <summary>
    /// The user is initialized here, so every PlayerInfo has a ready User.
    /// </summary>
    public PlayerInfo()
    {
        user = new User();
        user.Init();
    }

	public int creds
	{
		get { return user.Coins; }
	}

	public int lives
    {
        get { return user.Lives; }
    }

	public float exclusiveMixProgress
	{
		// This is the score as a fraction of the limit. For example, a score of 500 with a limit
		// of 2000 gives 0.25, and anything at or above the limit gives 1.
		get { return Mathf.Clamp01((float)user.TotalScore / GameConfig.Instance.exclusiveMixLimit); }
	}

	public void CreateSession()
	{
		currentSession = new GameSessionInfo();
	}

    /// <summary>
    /// The ship is picked at random from the configured list; the level is the one of pScene.
    /// </summary>
    public void CreateFakeSession(string pScene)
    {
        currentSession = new GameSessionInfo()
        {
            ship = GameConfig.Instance.ships.GetRandom(),
            level = GameConfig.Instance.levels.Find(p => p.scene == pScene)
        };
    }
}
