/*
 * At startup, loads the BugoInit scene unless that scene is already active or
 * BugoGlobal._bugoGlobal is already set.
 */
using BugoSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneSetting : MonoBehaviour
{
    private const string BugoInitSceneName = "BugoInit";

    [RuntimeInitializeOnLoadMethod]
    public static void Initialize()
    {
        if (SceneManager.GetActiveScene().name == BugoInitSceneName)
            return;
        if (BugoGlobal._bugoGlobal == null) SceneManager.LoadScene(BugoInitSceneName); //first load
    }
}
