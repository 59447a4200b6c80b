/*
 * Hooks up Firebase Cloud Messaging once FirebaseController raises its initialization event: it
 * registers the message and token handlers and subscribes to a topic. The handlers are virtual so
 * a subclass can override them, and OnDestroy removes them from the static Firebase events.
 */
using UnityEngine;
using Firebase.Messaging;

public class Messaging : MonoBehaviour
{
    #region Inspector Variables
    [SerializeField]
    string topic = "default";
    #endregion

    #region Mono Behaviour Callbacks
    void OnEnable()
    {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }
    #endregion

    #region Event Callbacks
    void OnFirebaseInitialized()
    {
        Debug.Log("Initializing Firebase Messaging");

        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;

        // Subscribes to the serialized topic, "default" unless it is changed in the inspector.
        FirebaseMessaging.Subscribe(topic);
    }
    #endregion

    #region Public Methods
    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }
    #endregion

    public void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }
}
