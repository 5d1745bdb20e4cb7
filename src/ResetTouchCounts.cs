/*
 * Runs once on Awake: clears ButtonWidget touch tracking, unlocks widgets, selects the main UI
 * view mode, then removes itself.
 */
using UnityEngine;

public class ResetTouchCounts : MonoBehaviour {
	void Awake () {
		ButtonWidget.ResetTouchInProcess();
		GlobalSingletonBehaviour<AppState>.instance.lockWidgets = false;
		GlobalSingletonBehaviour<AppState>.instance.UIViewMode = MageAppUIViewMode.eMageAppUIViewModeMain;
		Destroy(this);
	}
}
