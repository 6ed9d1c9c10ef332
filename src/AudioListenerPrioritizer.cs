/*
 * Lets only one AudioListener play: each enabled instance joins a shared static list, and every
 * enable or disable re-sorts that list by priority, enables the highest entry's listener and
 * disables all the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
#pragma warning disable 0219

[RequireComponent(typeof(AudioListener))]
public class AudioListenerPrioritizer : MonoBehaviour
{
    public int priority;

    static List<AudioListenerPrioritizer> _prioritizer = new List<AudioListenerPrioritizer>();

    public void OnEnable()
    {
        if (!_prioritizer.Contains(this))
        {
            // With equal priorities the winner depends only on sort order, so a clash is logged
            // but the instance is still added.
            int _listenerIndex = _prioritizer.FindIndex((AudioListenerPrioritizer p) => { return p.priority == priority; });

            if (_listenerIndex != -1 && _prioritizer[_listenerIndex] != null)
            {
                Debug.LogError("DUPLICATE AUDIO LISTENER PRIORITY " + transform.FullName() + " and  " + _prioritizer[_listenerIndex].transform.FullName());
            }

            _prioritizer.Add(this);
        }

        UpdateEnabledListener();
    }

    public void OnDisable()
    {
        // The disabled instance leaves the list, so the next priority takes over.
        _prioritizer.Remove(this);
        UpdateEnabledListener();
    }

    void UpdateEnabledListener()
    {
        // Destroyed components compare equal to null, so they are pruned before their
        // AudioListener is fetched.
        _prioritizer.RemoveAll((AudioListenerPrioritizer p) => { return p == null; });
        // Sorts in descending order: for priorities 1 and 5, b - a puts 5 first, so the larger
        // number wins.
        _prioritizer.Sort((AudioListenerPrioritizer a, AudioListenerPrioritizer b) => { return b.priority - a.priority; });

        if (_prioritizer.Count > 0)
        {
            _prioritizer[0].GetComponent<AudioListener>().enabled = true;

            for (int i = 1; i < _prioritizer.Count; i++)
            {
                if (_prioritizer[i].GetComponent<AudioListener>().enabled == true)
                {
                    _prioritizer[i].GetComponent<AudioListener>().enabled = false;
                }
            }
        }
    }
}
#pragma warning restore 0219
