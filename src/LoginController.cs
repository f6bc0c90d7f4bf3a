/*
 * Starts a Facebook or guest login through ParseWrapper and shows a spinner. Once EventManager
 * reports a logged-in player, it fires the inspector-assigned OnLoginSucceed event.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoginController : MonoBehaviour
{
    [SerializeField] UnityEvent OnLoginSucceed;

    /// <summary>
    /// The subscription runs from Awake to OnDestroy, so logins are still handled while the
    /// component is disabled.
    /// </summary>
    void Awake()
    {
        EventManager.OnPlayerLogged += PlayerLogged;
    }

    void OnDestroy()
    {
        EventManager.OnPlayerLogged -= PlayerLogged;
    }

    public void LoginWithFB()
    {
        ParseWrapper.LoginWithFacebook();
        ModalWindowManager.instance.ShowSpinner();
    }

    public void LoginAsGuest()
    {
        ParseWrapper.LoginAsGuest();
        ModalWindowManager.instance.ShowSpinner();
    }

    public void PlayerLogged()
    {
        OnLoginSucceed.Invoke();
    }
}
