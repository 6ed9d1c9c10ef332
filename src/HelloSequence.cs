/*
 * Base component for a tree of timed steps built from the GameObject hierarchy. Awake gathers the
 * sequences on direct child objects, sorted by name, and calls Initialize. Play then runs
 * PreSequence, the subclass's SequenceRoutine and PostSequence. Unless a subclass turns chaining
 * off, it then starts all children together and waits for them. Stop, Pause and the sampling
 * methods walk the same tree, and BuildTimeline lays it out as start times used to jump to the
 * first or last state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Sequence")]
public class HelloSequence : MonoBehaviour
{
    public struct Keyframe
    {
        public float time;
        public HelloSequence sequence;

        public Keyframe(float time, HelloSequence sequence)
        {
            this.time = time;
            this.sequence = sequence;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", time, sequence.name);
        }
    }

    public bool isPaused = false;
    protected bool chainChildSequences = true;

    public bool isPlaying { get; protected set; }
    public float length { get; protected set; }

    protected bool cancelSequence = false;
    protected List<HelloSequence> childSequences = new List<HelloSequence>();
    
    private List<Keyframe> timeline;

    private void OnEnable ()
    {
        isPlaying = false;
    }
    
    protected void Awake ()
    {
        childSequences.Clear();

        foreach (Transform child in transform) {
            HelloSequence sequence = child.GetComponent<HelloSequence>();
            if (sequence != null) {
                childSequences.Add(sequence);
            }
        }
        // Name order sets child order, which subclasses rely on for chained or indexed playback;
        // string CompareTo is culture-aware.
        childSequences.Sort((a, b) => 
            { 
                return a.name.CompareTo(b.name);
            }
        ); 

        Initialize(); 
    }

    public Coroutine Play (Action onComplete = null)
    {
        gameObject.active = true;
        isPlaying = true;
        PreSequence();
        // Returns the Coroutine so a caller can yield on it until this sequence and its children
        // finish.
        return StartCoroutine(PlayRoutine(onComplete));
    }

    private IEnumerator PlayRoutine (Action onComplete)
    {
        cancelSequence = false;
        // Started by name so that Stop's StopCoroutine with the same name can end it.
        yield return StartCoroutine("SequenceRoutine");
        PostSequence();
        if (chainChildSequences && !cancelSequence) {
            int activeChildSequences = 0;
            foreach (HelloSequence sequence in childSequences) {
                activeChildSequences++;
                // Children run in parallel; each one decrements the counter when done, and the
                // loop below waits for it to reach zero.
                sequence.Play(delegate() {
                    activeChildSequences--;
                });
                if (cancelSequence) {
                    break;
                }
            }

            // wait until all child sequences are complete
            while (activeChildSequences > 0 && !cancelSequence) {
                yield return null;
            }
        }

        isPlaying = false;
        if (onComplete != null) {
            onComplete();
        }
    }

    public void Stop ()
    {
        cancelSequence = true;
        StopCoroutine("SequenceRoutine");
        CancelSequence();
        foreach (HelloSequence child in childSequences) {
            child.Stop();
        }
    }

    public void SampleStartRecursively ()
    {
        gameObject.SetActiveRecursively(true);

        var timeline = BuildTimeline();
        // Reversed so the latest-starting sequences sample first and the earliest ones last,
        // leaving each target in its earliest state.
        timeline.Reverse();

        foreach (Keyframe frame in timeline) {
            frame.sequence.SampleStart();
        }
    }

    public void SampleEndRecursively ()
    {
        gameObject.SetActiveRecursively(true);
        var timeline = BuildTimeline();
        // Runs in start order, so later sequences overwrite earlier ones and leave the end state.
        foreach (Keyframe frame in timeline) {
            frame.sequence.SampleEnd();
        }
    }

    // used to calculate the total duration of the sequence and its children.
    public float RecursiveLength ()
    {
        gameObject.active = true;
        float length = 0.0f;
        length += this.length;
        foreach (HelloSequence child in childSequences) {
            // The result is this sequence's own length plus its longest child branch: own length 2
            // with children of 3 and 5 gives 7.
            length = Mathf.Max(length, this.length + child.RecursiveLength());
        }
        return length;
    }

    public List<Keyframe> BuildTimeline ()
    {
        var result = new List<Keyframe>();
        AddSequenceToTimeline(0.0f, ref result);
        // Sorts by start time only; List.Sort is not stable, so sequences with equal times may
        // come in any order.
        result.Sort((a, b) => {
            if (a.time > b.time) {
                return 1;
            }
            if (a.time < b.time) {
                return -1;
            } 
            return 0;
        });
        return result;
    }

    public virtual void Pause (bool state)
    {
        isPaused = state;
        foreach (HelloSequence child in childSequences) {
            child.Pause(state);
        }
    }

    public virtual void AddSequenceToTimeline (float time, ref List<Keyframe> timeline)
    {
        timeline.Add(new Keyframe(time, this));
        foreach (HelloSequence child in childSequences) {
            // Children start once this sequence's own length has passed, matching Play, which
            // starts them after SequenceRoutine.
            child.AddSequenceToTimeline(time + length, ref timeline);
        }
    }

    protected virtual void Initialize () 
    {}

    protected virtual void PreSequence ()
    {}

    protected virtual IEnumerator SequenceRoutine ()
    {   
        yield break;
    }
        
    protected virtual void PostSequence ()
    {}

    protected virtual void CancelSequence ()
    {}

    protected virtual void SampleStart ()
    {}

    protected virtual void SampleEnd ()
    {}

    public virtual void Rewind ()
    {}
}
