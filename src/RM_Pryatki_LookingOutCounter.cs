/*
 * Stores one public integer counter; the component has no behaviour of its own.
 */
using UnityEngine;

public class RM_Pryatki_LookingOutCounter : MonoBehaviour {
	public int counterOfLookingObjects;
}
