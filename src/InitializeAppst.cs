/*
 * Reads AppState.instance in Awake, so the singleton is accessed as the scene starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitializeAppst : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    void Awake()
    {
        AppState state = AppState.instance;
    }
}
