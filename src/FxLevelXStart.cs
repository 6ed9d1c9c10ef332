/*
 * Picks the level's music from the static PlayMode, which is set outside this class, by giving the
 * mixer a clip list and enabling it. AudioManager also reads PlayMode and fixes effect volume at 1
 * in iTunes mode.
 */
using UnityEngine;

public class FxLevelXStart : MonoBehaviour
{
	public static FxLevelXPlayMode PlayMode;

	[SerializeField]
	private AudioClip exclusiveMix;
	
	[SerializeField]
	private AudioClip defaultSong;

	[SerializeField]
	private AudioClip androidSong1;

	[SerializeField]
	private AudioClip androidSong2;

	[SerializeField]
	private AudioClip androidSong3;
	
	[SerializeField]
	private FxMixer mixer;
	
	void Start()
	{
		// A PlayMode that matches none of these cases leaves the mixer as it was set up in the
		// scene.
		switch (PlayMode)
		{
		case FxLevelXPlayMode.DefaultSong:
				D.Log("starting default music");
				mixer.clips = new AudioClip[] { defaultSong };
				mixer.enabled = true;
				break;
		case FxLevelXPlayMode.ExclusiveMix:
				D.Log("starting exclusive music");
				mixer.clips = new AudioClip[] { exclusiveMix };
				mixer.enabled = true;
				break;
		case FxLevelXPlayMode.iTunes:
				D.Log("starting itunes music");
				// iTunes mode gives the mixer no clips at all.
				mixer.clips = new AudioClip[] {};
				mixer.enabled = true;
				break;
		case FxLevelXPlayMode.AndroidSong1:
				D.Log("starting androidsong1 music");
				mixer.clips = new AudioClip[] {androidSong1};
				mixer.enabled = true;
				break;
		case FxLevelXPlayMode.AndroidSong2:
				D.Log("starting androidsong2 music");
				mixer.clips = new AudioClip[] {androidSong2};
				mixer.enabled = true;
				break;
		case FxLevelXPlayMode.AndroidSong3:
				D.Log("starting androidsong3 music");
				mixer.clips = new AudioClip[] {androidSong3};
				mixer.enabled = true;
				break;
		}
	}
}
