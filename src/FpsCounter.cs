using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows average FPS, updated when the interval timer runs out.
/// </summary>
public class FpsCounter : MonoBehaviour
{
	public  float updateInterval = 0.5f; // Seconds between updates of the shown FPS
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	/// <summary>
	/// timeleft starts at 0, so the first frame shows its FPS; each shown value then starts a new
	/// interval.
	/// </summary>
	private float timeleft; 		 // Left time for current interval
	private string fpsFormat;
	
	public Text fpsText;
		
	void Awake()
	{
		Application.targetFrameRate = 240;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// With timeScale 0 this adds nothing yet frames still grows, pulling the average toward 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text
		if (timeleft <= 0.0)
		{
			float fps = accum/frames;
			fpsFormat = string.Format ("{0:0} FPS", fps);
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
		
		fpsText.text	= fpsFormat;
	}
}
