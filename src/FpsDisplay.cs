/*
 * Shows a frame rate, averaged over updateInterval seconds, in the top-left corner of the screen.
 */
using UnityEngine;

public class FpsDisplay : MonoBehaviour
{
	private float fps;

	private float accum = 0.0f;
	private int frames = 0;
	private float timeleft = 0.0f;
	
	[SerializeField]
	private float updateInterval = 0.5f;
	
	[SerializeField]
	private bool show = true;

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate scaled by timeScale; 30 frames of 1/60 s sum to 1800, which
		// averages to 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	
		// Interval ended - store the average and start new interval
		if ( timeleft <= 0.0 )
		{
			fps = (accum/frames);
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}

	void OnGUI()
	{
		if (show)
			GUI.Label(new Rect(10, 10, 100, 20), fps.ToString("F1") + " FPS");
	}
}
