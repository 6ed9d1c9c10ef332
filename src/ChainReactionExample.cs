/*
 * Drives a ChainReaction from a MonoBehaviour: Start queues one logging action and sets an
 * OnComplete handler, and Update pumps the chain once per frame. Each time the queue empties,
 * OnComplete either queues a new cycle or, after about 8 seconds, logs a final message and leaves
 * the chain stopped. The new cycle is an action, a 1.5 second delay and three lerps.
 */
using UnityEngine;
using Hello.ChainReaction;

public class ChainReactionExample : MonoBehaviour {	
	private ChainReaction _chainreaction;
	
	// Use this for initialization
    void Start()
    {
        _chainreaction = new ChainReaction();

        _chainreaction.AddAction(() =>
        {
            Debug.Log("First");

        });

        _chainreaction.OnComplete = () =>
        {
            // Adding events here restarts the finished chain, so this handler runs again after
            // every cycle. realtimeSinceStartup ignores time scale, so the 8 second cutoff is
            // wall-clock time.
            if (Time.realtimeSinceStartup < 8)
            {
                _chainreaction.AddAction(() =>
                {
                    Debug.Log("Hello There");

                });

                _chainreaction.AddDelay(1.5f);

                _chainreaction.Add(new ChainReactionLerpEvent<Vector3>(Vector3.zero, Vector3.one, 1f, Vector3.Lerp)
                {
                    OnChange = (pValue) =>
                    {
                        Debug.Log(pValue);
                    }
                });

                _chainreaction.Add(new ChainReactionLerpEvent<Color>(Color.magenta, Color.cyan, 1f, Color.Lerp)
                {
                    OnChange = (pValue) =>
                    {
                        Camera.main.backgroundColor = pValue;
                    }
                });

                _chainreaction.Add(new ChainReactionLerpEvent<float>(1000, 10, 0.53f, Mathf.Lerp)
                {
                    OnChange = (pValue) =>
                    {
                        Debug.Log(pValue);
                    }
                });
            }
            else
            {
                Debug.Log("All complete");
            }
        };
    }
	

	// Update is called once per frame
	void Update () {
		_chainreaction.Update ();
	}
}
