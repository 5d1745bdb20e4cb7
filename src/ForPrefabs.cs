/*
 * An asset, created from the editor menu, holding a list of prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "For Prefabs", menuName = "ForPrefabs")]
public class ForPrefabs : ScriptableObject
{
    public List<GameObject> prefabs;


}
