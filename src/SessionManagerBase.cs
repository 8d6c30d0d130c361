/*
 * Keeps one login session in static state and drives a web page's login and logout through
 * external calls, then waits for the page to call OnUserLoggedIn or OnUserLoggedOut on this
 * GameObject by name. Login and Logout run as coroutines on a lazily created instance; in the
 * editor the page's reply is simulated after half a second. A new login sets LOGGED_IN, raises
 * onLogin and starts LoadPlayerData for subclasses to override; cancel and logout return to
 * LOGGED_OUT and stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages user sessions for web and editor; in the editor, login and logout are simulated.
/// </summary>
public class SessionManagerBase : MonoBehaviour
{
    protected enum Status { LOGGING_OUT, LOGGED_OUT, LOGGING_IN, LOGGED_IN }

    public static event System.Action onLogin = () => { };
    public static event System.Action onLogout = () => { };
    public static event System.Action onLoginCancelled = () => { };

    private static SessionManagerBase _instance = null;
    /// <summary>
    /// Creates a bare manager on first access if none exists; because Awake keeps only the first
    /// instance, a subclass that awakens later in a scene destroys itself.
    /// </summary>
    protected static SessionManagerBase instance
    {
        get
        {
            var instance = _instance;
            if (instance == null)
                instance = CreateInstance();
            _instance = instance;

            return instance;
        }
        private set { _instance = value; }
    }
    
    public const string EDITOR_USER_ID = "100000000000001";

    #region Public Interface

    public static string userId { get; private set; }
    protected static Status status { get; private set; }
    public static bool loggedIn { get { return status == Status.LOGGED_IN; } }
    public static bool busy { get { return status == Status.LOGGING_IN || status == Status.LOGGING_OUT; } }

    #endregion

    #region Initializers

    protected void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(this);
        status = Status.LOGGED_OUT;
        // Registers this GameObject's name with the page so its login and logout events reach
        // these two methods; OnDestroy unregisters the same pair.
        Application.ExternalCall("registerUnityCallback", "login", gameObject.name, "OnUserLoggedIn");
        Application.ExternalCall("registerUnityCallback", "logout", gameObject.name, "OnUserLoggedOut");
    }

    protected void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
            Application.ExternalCall("unregisterUnityCallback", "login", gameObject.name, "OnUserLoggedIn");
            Application.ExternalCall("unregisterUnityCallback", "logout", gameObject.name, "OnUserLoggedOut");
        }
    }

    private static SessionManagerBase CreateInstance()
    {
        var go = new GameObject("SessionManager");
        var instance = go.AddComponent<SessionManagerBase>();
        DontDestroyOnLoad(go);
        return instance;
    }

    #endregion

    #region Public Methods

    public static Coroutine Login()
    {
        return instance.StartCoroutine(_Login());
    }

    private static IEnumerator _Login()
    {
        // Returns at once when already logged in; if a login is under way it only waits for that
        // one to finish instead of calling the page again.
        if (status == Status.LOGGED_IN)
            yield break;
        if (status == Status.LOGGING_IN)
        {
            while (status == Status.LOGGING_IN)
                yield return null;
        }
        else
        {
            status = Status.LOGGING_IN;

            Application.ExternalCall("login", true);

            // In the editor there is no page, so the reply is faked; elsewhere the loop waits
            // until OnUserLoggedIn changes status.
            if (Application.isEditor)
            {
                yield return new WaitForSeconds(.5f);
                instance.OnUserLoggedIn(EDITOR_USER_ID);
            }
            else
                while (status == Status.LOGGING_IN)
                    yield return null;
        }
    }
    
    public static Coroutine Logout()
    {
        return instance.StartCoroutine(_Logout());
    }

    private static IEnumerator _Logout()
    {
        status = Status.LOGGING_OUT;
        Application.ExternalCall("logout");
        
        if (Application.isEditor)
        {
            yield return new WaitForSeconds(.5f);
            instance.OnUserLoggedOut();
        }
        else
            while (status != Status.LOGGED_OUT)
                yield return null;
    }

    #endregion

    #region Response Handlers

    private void OnUserLoggedIn(string userId)
    {
        if (string.IsNullOrEmpty(userId))
        {
            Debug.Log("[SESSION] User cancelled login.");
            SessionManagerBase.userId = null;
            status = Status.LOGGED_OUT;
            onLoginCancelled();
            StopCoroutine("LoadPlayerData");
        }
        else if (SessionManagerBase.userId != userId)
        {
            // Reached only when the id differs from the current one, so a repeated report of the
            // same user raises nothing.
            Debug.Log(string.Format("[SESSION] User '{0}' logged in.", userId));
            SessionManagerBase.userId = userId;
            status = Status.LOGGED_IN;
            onLogin();
            // Started by name so the string form of StopCoroutine used on cancel and logout can
            // stop it.
            StartCoroutine("LoadPlayerData");
        }
    }

    private void OnUserLoggedOut()
    {
        // With no user recorded there is nothing to announce, so only status is reset, which still
        // ends a waiting Logout loop.
        if (string.IsNullOrEmpty(userId))
        {
            status = Status.LOGGED_OUT;
            return;
        }

        Debug.Log("[SESSION] User logged out.");
        userId = null;
        status = Status.LOGGED_OUT;
        onLogout();
        StopCoroutine("LoadPlayerData");
    }

    protected virtual IEnumerator LoadPlayerData()
    {
        yield break;
    }
    
    #endregion
}
