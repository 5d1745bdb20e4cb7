/*
 * Declares a component whose only state is a private VideoPlayer field.
 */
using UnityEngine.Video;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BugoLoader : MonoBehaviour
{
    private VideoPlayer _mPlayer;
}
