using System;
using UnityEngine;

/// <summary>
/// The limited-time in-app offer (the map's special-offer button): the offer on now is kept in
/// PlayerPrefs "InAppOfferId" until its end, "InAppOfferEndTime"; the listeners hear when it ends.
/// </summary>
public class InAppoffersManager : MonoBehaviour
{
	public static InAppoffersManager instance;

	/// <summary>(on, offer id): an offer is on, or has ended.</summary>
	public static event Action<bool, int> InAppOfferStatus;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>The id of the offer on now, 0 when none.</summary>
	public int IsOfferActive ()
	{
		DateTime end;
		if (DateTime.TryParse (PlayerPrefs.GetString ("InAppOfferEndTime", string.Empty), out end) && end > Singleton<IpAddressManager>.Instance.GetCurrentServerTime ())
			return PlayerPrefs.GetInt ("InAppOfferId", 0);
		return 0;
	}

	/// <summary>Ends an offer whose time is up and tells the listeners; with notifyActive they also hear of an offer still on.</summary>
	public void CheckOffers (bool notifyActive)
	{
		int offer = IsOfferActive ();
		if (offer == 0 && PlayerPrefs.HasKey ("InAppOfferId")) {
			int ended = PlayerPrefs.GetInt ("InAppOfferId", 0);
			PlayerPrefs.DeleteKey ("InAppOfferId");
			PlayerPrefs.DeleteKey ("InAppOfferEndTime");
			if (InAppOfferStatus != null)
				InAppOfferStatus (false, ended);
		} else if (offer != 0 && notifyActive && InAppOfferStatus != null) {
			InAppOfferStatus (true, offer);
		}
	}
}
