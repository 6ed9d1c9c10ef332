/*
 * Plays sound effects by enum value through a pool of AudioSource components added to the
 * manager's own GameObject. Each serialized AudioEffect gives a clip, a source index, a loop or
 * one-shot mode and a volume. Start sizes the pool from the largest source index and stores this
 * component in a static field that every static method reads. Play and Stop look an effect up by
 * the enum's integer value; Mute pauses sources that are playing, and Unmute restarts sources that
 * still hold a clip.
 */
using System;
using UnityEngine;
[Serializable]
public class AudioEffect
{
	public AudioEffect()
	{
	}

	public AudioEffects Effect;
	/// <summary>
	/// Index into the sources pool; effects with the same number share one AudioSource, so a new
	/// loop on it replaces the old one.
	/// </summary>
	public int Source;
	public AudioEffectPlayMode PlayMode;
	public AudioClip Clip;
	public float Volume = 1f;
}
public class AudioManager :
MonoBehaviour
{
	static private AudioManager instance;

	#region PUBLIC
	[SerializeField]
	public float masterVolume = 1f;
	[SerializeField]
	public AudioEffect[] effects = new AudioEffect[0];
	#endregion
	
	#region PRIVATE
	private bool muted;
	private AudioSource[] sources;
	#endregion

	private void Start()
	{
		D.Log("AUDIO MANAGER START");
		muted = false;
		AudioListener.volume = 1;

		int maxSource = 0;
		for (int i = 0; i < effects.Length; i++)
		{
			if (effects[i].Source > maxSource)
				maxSource = effects[i].Source;
		}

		// Example: effects using sources 0 and 2 give an array of 3, and index 1 is created even
		// if no effect uses it.
		sources = new AudioSource[maxSource+1];
		int count = 0;

		for (int i = 0; i < sources.Length; i++)
		{
			sources[i] = gameObject.AddComponent<AudioSource>();
			sources[i].volume = 1;
			sources[i].playOnAwake = false;
			count++;
		}

		D.Log( string.Format("AudioManager: Initialized {0} audio sources", count ));
			
		// A different live instance gives up the static slot to this one; Destroy removes only
		// that AudioManager component.
		if ( instance && !object.ReferenceEquals(instance, this))
		{
			D.Log( string.Format("AudioManager: Destroying old instance '{0}'", instance ));
			Destroy(instance);
		}

		instance = this;
	}

	public static void Reset()
	{
		if (!instance)
			return;

		for (int i = 0; i < instance.sources.Length; i++)
		{
			instance.sources[i].clip = null;
		}
	}

	public static void Mute()
	{
		if (!instance
		    || instance.muted)
			return;

		instance.muted = true;

		for (int i = 0; i < instance.sources.Length; i++)
		{
			if (instance.sources[i].isPlaying)
			{
				instance.sources[i].Pause();
			}
			else
			{
				// Clearing idle sources' clips means Unmute restarts only the sources that were
				// playing when Mute was called.
				instance.sources[i].clip = null;
			}
		}
	}

	public static void Unmute()
	{
		if (!instance
		    || !instance.muted)
			return;
		
		instance.muted = false;

		for (int i = 0; i < instance.sources.Length; i++)
		{
			if (instance.sources[i].clip)
			{
				instance.sources[i].Play();
				D.Log( "Unmuting clip: " + instance.sources[i].clip );
			}
		}
	}

	public static void SetMasterVolume(float value)
	{
		if (object.ReferenceEquals(null, instance))
		{
			D.LogWarning("No audiomanager active");
			return;
		}
		instance.masterVolume = value;
	}

	public static float GetMaserVolume()
	{
		if (object.ReferenceEquals(null, instance))
		{
			D.LogWarning("No audiomanager active");
			// -1 tells the caller that no manager is active.
			return -1.0f;
		}
		
		return instance.masterVolume;
	}

	public static void Stop(AudioEffects fxs)
	{
		if (object.ReferenceEquals(null, instance))
		{
			D.LogWarning("No audiomanager active");
			return;
		}

		// The enum's integer value is the array index, so the effects array must follow the order
		// of AudioEffects.
		int index = (int)fxs;
		if ( index < instance.effects.Length
		     && !object.ReferenceEquals(null, instance.effects[index])
		     )
		{
			AudioEffect effect = instance.effects[index];
			// Only looping effects are stopped here; one-shots are left to finish.
			if (effect.PlayMode == AudioEffectPlayMode.Loop)
			{
				AudioSource source = instance.sources[effect.Source];
				if (source.isPlaying)
				{
					source.Stop();
				}
			}
		}
	}

	public static void Play(AudioEffects fxs)
	{
		if (object.ReferenceEquals(null, instance))
			return;

		// While muted, play requests are dropped, not queued.
		if (instance.muted)
			return;

		int index = (int)fxs;
		if (index < instance.effects.Length 
		    && !object.ReferenceEquals(null, instance.effects[index]) )
		{
			AudioEffect effect = instance.effects[index];
			AudioSource source = instance.sources[effect.Source];

			bool useItunesMusic = FxLevelXStart.PlayMode == FxLevelXPlayMode.iTunes;

			switch (effect.PlayMode)
			{
				case AudioEffectPlayMode.Loop:
					if (source.isPlaying)
					{
						source.Stop();
						source.clip = null;
					}
					// Example: Volume 0.5 with masterVolume 0.8 gives 0.4; in iTunes play mode the
					// volume is fixed at 1.
					source.volume = useItunesMusic ? 1.0f : effect.Volume * instance.masterVolume;
					source.loop = true;
					source.clip = effect.Clip;
					source.Play();
					break;

				case AudioEffectPlayMode.OneShot:
					// A loop still playing on this source keeps its loop flag.
					if (!source.isPlaying) source.loop = false;
					source.volume = useItunesMusic ? 1.0f : effect.Volume * instance.masterVolume;
					source.PlayOneShot(effect.Clip);
					break;
			}
		}
		else
		{
			D.LogWarning( string.Format("No audio clip available for effect {0}", fxs ) );
		}
	}
}
