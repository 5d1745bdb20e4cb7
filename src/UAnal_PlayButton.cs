using UnityEngine;
using UnityEngine.Analytics;

public class UAnal_PlayButton : MonoBehaviour
{
	void OnMouseDown()
	{
		// Sends a "PlayButton" Unity Analytics custom event with no parameters each time this
		// object's collider is clicked.
		Analytics.CustomEvent("PlayButton", null);
	}
}
