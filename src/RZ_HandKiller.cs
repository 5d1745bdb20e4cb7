/*
 * At Start the component destroys itself, and its OnDestroy then deactivates its GameObject.
 */
using UnityEngine;

public class RZ_HandKiller : MonoBehaviour 
{
	private void Start () 
	{
		Destroy(this);
	}

	void OnDestroy()
	{
		transform.gameObject.SetActive(false);
	}
}
