/*
 * Exposes one public GameObject field; the component has no logic of its own.
 */
using UnityEngine;

public class RM_Pryatki_GetAppropriateHideObject : MonoBehaviour {
	public GameObject appropriateHideObject;
}
