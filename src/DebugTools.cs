/*
 * Provides an editor-only panel that shows and flips the premium state held by BugoHelper. Awake
 * disables the object on every platform except the Windows editor; in the editor it keeps the
 * object alive across scene loads. Start wires three buttons. One shows or hides the panel and
 * refreshes its labels, one toggles the static AuthReturn flag and hands it to BugoHelper, and one
 * sets the premium state to its opposite.
 */
using BugoSDK;
using UnityEngine;
using UnityEngine.UI;

public class DebugTools : MonoBehaviour
{
    /// <summary>
    /// Static, so the toggled value is shared by all instances and outlives any one panel; it
    /// starts from BugoHelper's debug value when the class is first initialised.
    /// </summary>
    private static bool AuthReturn = BugoHelper._DebugAuthReturn;
    public Button DebugToolsButton;
    private bool DebugToolsPanelShow;
    public GameObject DebugToolsPanel;
    public Text CurrentState;
    public Button AuthReturnButton;
    public Button AuthChangeButton;

    private void Awake()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameObject.SetActive(false);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    private void OnShowPanel()
    {
        CurrentState.text = "Auth : " + BugoHelper.IsPremiumAccount;
        AuthReturnButton.GetComponentInChildren<Text>().text = "Auth Return :" + AuthReturn;
        var currentAuth = BugoHelper.IsPremiumAccount;
        AuthChangeButton.GetComponentInChildren<Text>().text = "Auth Change :" + currentAuth + "->" + !currentAuth;
    }

    private void Start()
    {
        DebugToolsButton.onClick.AddListener(() =>
        {
            DebugToolsPanel.SetActive(!DebugToolsPanelShow);
            // SetActive above already used the negated old flag, so flipping the flag afterwards
            // keeps it equal to the panel's new visibility.
            DebugToolsPanelShow = !DebugToolsPanelShow;
            OnShowPanel();
        });
        AuthReturnButton.GetComponentInChildren<Text>().text = "Auth Return :" + AuthReturn;
        AuthReturnButton.onClick.AddListener(() =>
        {
            AuthReturn = !AuthReturn;
            AuthReturnOnClick(AuthReturn);
            AuthReturnButton.GetComponentInChildren<Text>().text = "Auth Return :" + AuthReturn;
        });
        var currentAuth = BugoHelper.IsPremiumAccount;
        AuthChangeButton.GetComponentInChildren<Text>().text = "Auth Change :" + currentAuth + "->" + !currentAuth;
        AuthChangeButton.onClick.AddListener(() =>
        {
            var current = BugoHelper.IsPremiumAccount;
            AuthChange(!current);
            // current is the value before the change, so when switching from False the label reads
            // "Auth Change :True->False", naming the next toggle back.
            AuthChangeButton.GetComponentInChildren<Text>().text = "Auth Change :" + !current + "->" + current;
            CurrentState.text = "Auth : " + BugoHelper.IsPremiumAccount;
        });
        CurrentState.text = "Auth : " + BugoHelper.IsPremiumAccount;
    }

    public static void AuthReturnOnClick(bool authReturn)
    {
        BugoHelper.DebugAuthReturnSet(authReturn);
    }

    public static void AuthChange(bool authValue)
    {
        BugoHelper.DebugAuthChange(authValue);
    }
};
