/*
 * Walks every object under the active scene's roots and records in a list each object whose
 * component array has a null entry; runs from the component's context menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class FindMissingComponent : MonoBehaviour
{

    public List<GameObject> missingComponents;


    [ContextMenu("Find MissingComponent")]
    void FindMissingComponentInScene()
    {
        missingComponents.Clear();
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            // Includes the root itself and inactive objects.
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                foreach (Component c in t.GetComponents<Component>())
                {

                    // Missing scripts appear as null entries, and an object with two is added
                    // twice.
                    if(c==null)
                        missingComponents.Add(t.gameObject);
                }
        }
        

    }

}
