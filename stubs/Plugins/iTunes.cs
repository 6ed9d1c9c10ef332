// Stand-in for the iTunes music-library plugin (iTunesObject, iTunesPlayer, iTunesSong): the device's music library and
// player. No sound: the player only keeps what it was told (State: "stopped", "playing" or "paused"; the song played).
// PlayObject is null until one is set.

public class iTunesSong
{
	public string Artist { get; set; }
	public string Title { get; set; }
	public string PersistentID { get; set; }
}

public class iTunesPlayer
{
	public bool IsValid { get { return true; } }
	public string Song { get; private set; }

	public void PlaySong(string persistentId)
	{
		Song = persistentId;
		iTunesObject.State = "playing";
	}
}

public static class iTunesObject
{
	public static string State = "stopped";

	public static string PlayId { get; set; }
	public static iTunesPlayer PlayObject { get; set; }

	public static bool HasValidPlayObject() { return PlayObject != null && PlayObject.IsValid; }
	public static bool HasValidPlayId() { return !string.IsNullOrEmpty(PlayId); }

	public static void PlayMusic() { if (HasValidPlayObject() && HasValidPlayId()) PlayObject.PlaySong(PlayId); }
	public static void PauseMusic() { if (State == "playing") State = "paused"; }
	public static void ResumeMusic() { if (State == "paused") State = "playing"; }
	public static void StopMusic() { State = "stopped"; }
}
