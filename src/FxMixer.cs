/*
 * Plays every clip at once on silent looping sources and crossfades by volume to one active track,
 * while analysing that track's spectrum for beats. StartAudio must run before Update, FadeTo or
 * SetPitch can do their work, because it creates one AudioSource per clip, the 32 band histories
 * and the spectrum buffer. Each frame Update eases volumes toward the targets set by FadeTo and
 * splits the 1024-bin spectrum into 32 bands. It flags a band as a beat when its level tops 1.2
 * times the mean of its last 43 frames, then raises Low, Mid or High and updates the smoothed
 * static Beats vector.
 */
using System;
using UnityEngine;

public class FxMixer : MonoBehaviour
{
    static Vector3 beatsTarget;
    public static Vector3 Beats;

    [SerializeField]
    private bool  autoPlayFirstTrack = false;
    [SerializeField]
    private float fadePower          = 2.0f;
    [SerializeField]
    private float masterVolume       = 1.0f;
    [SerializeField]
    internal AudioClip[] clips;

    public static event Action Low;
    public static event Action Mid;
    public static event Action High;

    private int    count;
    private bool[] beats;
    private float[] volumes;
    private float[] spectrum;
    private float[][] beatHistory;
    private AudioSource[] sources;
    private int activeTrack = -1;

    bool started = false;

    public bool Mute { get; set; }

    public void StartAudio()
    {
        // An inactive object returns before any setup, so started stays false and Update does
        // nothing.
        if (!gameObject.active)
        {
            return;
        }

        spectrum = new float[1 << 10];
        sources = new AudioSource[clips.Length];
        volumes = new float[clips.Length];
        beatHistory = new float[32][];
        beats = new bool[32];

        for (int i = 0; i < sources.Length; ++i)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].playOnAwake = false;
            sources[i].loop = true;
            sources[i].volume = 0;
            sources[i].pitch = 1;
            sources[i].clip = clips[i];
        }
        
        // All sources start together at volume 0, so they stay in step and changing track is only
        // a change of volume.
        for (int i = 0; i < sources.Length; ++i)
        {
            sources[i].Play();
        }

        for (int i = 0; i < beatHistory.Length; ++i)
        {
            beatHistory[i] = new float[43];
        }

        if (iTunesObject.PlayObject != null && iTunesObject.PlayId != null && iTunesObject.PlayObject.IsValid)
        {
            iTunesObject.PlayObject.PlaySong(iTunesObject.PlayId);
        }
        else if (autoPlayFirstTrack && sources.Length > 0)
        {
            FadeTo(0);
        }
        
        started = true;
    }
	
    void Update()
    {
        if (!started)
        {
            return;
        }

        for (int i = 0; i < sources.Length; ++i)
        {
            float vol = sources[i].volume;
            float target = vol;
            // Eases from the current volume toward the target at a rate of deltaTime × fadePower;
            // snapping within 0.01 of 0 or 1 ends the slow tail.
            target = Mathf.Lerp(target, volumes[i], Time.deltaTime * fadePower);
            if (target < 0.01f) target = 0.0f;
            if (target > 0.99f) target = 1.0f;

            // Mute zeroes output without touching volumes, so after unmuting each track fades back
            // in from silence.
            if (Mute)
            {
                sources[i].volume = 0;
            }
            else if (target != vol)
            {
                sources[i].volume = target;
            }
        }
        
        if (activeTrack >= 0 && activeTrack < sources.Length)
        {
            sources[activeTrack].GetSpectrumData(spectrum, 0, FFTWindow.Triangle);
        }

        int length = beatHistory.Length;
        int lengthHistory = beatHistory[0].Length;

        for (int i = 0; i < length; ++i)
        {
            float average = 0;
            float historical = 0;

            for (int j = 0; j < length; ++j)
            {
                // Band i sums bins i × 32 to i × 32 + 31, so 32 bands of 32 bins cover all 1024
                // bins.
                average += spectrum[i * length + j];
            }
            average /= spectrum.Length;

            for (int j = 0; j < lengthHistory; ++j)
            {
                historical += beatHistory[i][j];
            }
            historical /= lengthHistory;

            // No beats are reported until 43 frames have filled the history.
            beats[i] = count == lengthHistory && average > historical * 1.2f;
            
            // Shifts the history right, dropping the oldest frame; the newest level goes at index
            // 0.
            Array.Copy(beatHistory[i], 0, beatHistory[i], 1, lengthHistory - 1);
            beatHistory[i][0] = average;
        }
        count = Mathf.Clamp(count + 1, 0, lengthHistory);

        beatsTarget = Vector3.zero;

        // Bands 0–2 count as low, 3–19 as mid and 20–31 as high; each group raises at most one
        // event per frame.
        for (int i = 0; i < 3; ++i)
        {
            if (beats[i])
            {
                beatsTarget.x = 1;
                Trigger(Low);
                break;
            }
        }

        for (int i = 3; i < 20; ++i)
        {
            if (beats[i])
            {
                beatsTarget.y = 1;
                Trigger(Mid);
                break;
            }
        }

        for (int i = 20; i < 32; ++i)
        {
            if (beats[i])
            {
                beatsTarget.z = 1;
                Trigger(High);
                break;
            }
        }

        Beats = Vector3.Lerp(Beats, beatsTarget, Time.deltaTime * 20);
    }

    public void SetPitch(float p)
    {
        for (int i = 0; i < sources.Length; ++i)
        {
            sources[i].pitch = p;
        }
    }
    
    public void FadeTo(int track)
    {
        // Returns early before StartAudio has run or for a track past the end. Here only target
        // volumes are set; Update applies the fade.
        if (sources == null || track >= sources.Length || sources[track] == null || !sources[track])
            return;
        
        track = Mathf.Clamp(track, 0, sources.Length);
        this.activeTrack = track;
        
        for (int i = 0; i < sources.Length; ++i)
        {
            volumes[i] = i == track ? masterVolume : 0;
        }
    }

    static void Trigger(Action act)
    {
        if (act != null) act();
    }
}
