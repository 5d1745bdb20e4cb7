/*
 * On its first launch, saves the start day in PlayerPrefs; a static field counts seconds since
 * Start.
 */
using UnityEngine;

public class TimerSinceStart : MonoBehaviour
{
	public static float time;
	
	void Start()
	{
		if (PlayerPrefs.GetInt("firstStart", 0) == 0) 
		{
			PlayerPrefs.SetInt("firstStart", 1);
			// Only the day of the month (1 to 31) is kept.
			PlayerPrefs.SetInt("dayOfFirstStart", int.Parse(System.DateTime.Today.ToString("dd")));
		}

		time = 0f;
	}

	void Update()
	{
		time += Time.deltaTime;
	}
}
