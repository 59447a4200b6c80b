/*
 * Runs Firebase start-up for a game object that also carries RemoteConfig, Analytics and
 * Messaging, and exposes them and itself through static fields set in Awake. After a delay it
 * checks Firebase dependencies and, when they are available, sets firebaseInitialized and raises
 * OnFirebaseInitializedEvent. The sibling components start their own setup from that event.
 * RemoteConfig later calls SetRemoteConfigServiceReady to raise the second event.
 */
using Firebase;
using Firebase.Extensions;
using System;
using UnityEngine;

[RequireComponent(typeof(RemoteConfig))]
[RequireComponent(typeof(Analytics))]
[RequireComponent(typeof(Messaging))]
public class FirebaseController : MonoBehaviour
{
    #region Public Variables
    public static FirebaseController Instance;
    public static RemoteConfig remoteConfig;
    public static Analytics analytics;
    public static Messaging messaging;

    public bool firebaseInitialized = false;
    #endregion

    #region Events
    public static event Action OnFirebaseInitializedEvent;
    public static event Action OnFirebaseRemoteConfigServiceReady;
    #endregion

    #region Private Variables
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    #endregion

    #region Mono Behaviour Callbacks
    void Awake()
    {
        Instance = this;
        remoteConfig = GetComponent<RemoteConfig>();
        analytics = GetComponent<Analytics>();
        messaging = GetComponent<Messaging>();
    }

    void Start()
    {
        // Start-up needs a stored GDPRComply value of 1 and GameEditor.withCreator off. Otherwise
        // nothing starts here, the flag stays false, and the analytics calls that check it do
        // nothing.
        if (!firebaseInitialized && PlayerPrefs.GetInt("GDPRComply", 0) == 1 && !GameEditor.withCreator)
        {
            Invoke(nameof(InitializeFirebase), 2.5f);
        }
    }
    #endregion

    #region Public Methods
    public void InitializeFirebase()
    {
        Debug.Log("Firebase Analytics :: InitializeFirebase");
        // Only Live users reach Firebase; any other user type logs a message and stops, leaving
        // the flag false.
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live) 
        {
            // Check that all of the necessary dependencies for firebase are present on the system.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
                dependencyStatus = task.Result;

                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    // The flag is set before the event is raised, so handlers that check it, such
                    // as Analytics logging the first screen, already see true.
                    firebaseInitialized = true;

                    // Raise event OnFirebaseInitializedEvent.
                    if (OnFirebaseInitializedEvent != null)
                        OnFirebaseInitializedEvent();
                }
                else
                {
                    Debug.Log("Firebase Analytics : Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            Debug.Log("Firebase Analytics :: LocalUser Detected");
        }
    }

    public void SetRemoteConfigServiceReady()
    {
        // Raise OnFirebaseRemoteConfigServiceReady event.
        if (OnFirebaseRemoteConfigServiceReady != null)
            OnFirebaseRemoteConfigServiceReady();
    }
    #endregion
}
