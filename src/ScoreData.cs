/*
 * Plain holder for a player's login state, scores, creds, badge, total and exclusive-mix unlock
 * progress.
 */
using System.Security.Cryptography;

class ScoreData
{
	public bool isLoggedIn = false;
	public int record = 0;
	public int score = 0;
	public int creds = 0;
	public User.Badge badge;
	public int total = 0;
	public bool exclusiveMixAlreadyUnlocked = false;
	public float exclusiveMixProgress = 0f;
}
