using UnityEngine;

/// <summary>
/// Notification permission states.
/// </summary>
public enum OSNotificationPermission {
    /// <summary>
    /// Implicit values 0 to 2; NotDetermined is the zero default.
    /// </summary>
    NotDetermined,
    Denied,
    Authorized
}
