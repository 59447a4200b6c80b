/*
 * Starts live-only services once IpAddressManager has classified the user: for live users it
 * initialises OneSignalController and FirebaseHandler once and stops listening.
 */
using UnityEngine;

public class MainMenuDataLoadAsync : MonoBehaviour {
    private bool isCalledFetch;
    void Start () {
        IpAddressManager.OnIpAddressReceived += onIpAddressFetched;
        // Runs at once if the user type is already known; otherwise it waits for
        // OnIpAddressReceived, with a two-second re-check in case the event was missed.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.NotFetched)
            onIpAddressFetched();
        else
            Invoke("CheckEventFetched", 2);
    }
    void CheckEventFetched()
    {
        // isCalledFetch prevents a second initialisation.
        if (!isCalledFetch && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.NotFetched)
        {
            onIpAddressFetched();
        }
    }
    void onIpAddressFetched()
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
        {
            isCalledFetch = true;
            IpAddressManager.OnIpAddressReceived -= onIpAddressFetched;
             Singleton<OneSignalController>.Instance.Init();
             Singleton<FirebaseHandler>.Instance.Init();
        }
        CancelInvoke("CheckEventFetched");
    }
    void OnDestroy()
    {
        IpAddressManager.OnIpAddressReceived -= onIpAddressFetched;
    }
}
