/*
 * Shows a friend's profile photo on this object's Image once FacebookHelper reports it loaded. It
 * listens to OnUserInviteImages while enabled, and a matching id copies the cached sprite from
 * lstServerFriendData.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookImageUpdator : MonoBehaviour
{
    public string Fb_Id = string.Empty;
    [HideInInspector]
    public bool isMapProgress = false;
    void OnEnable()
    {
        FacebookHelper.OnUserInviteImages += OnImageDownloadCompleted;
        // Checks at once, since the photo may have loaded while this object was disabled and the
        // event was missed.
        if (Fb_Id != string.Empty)
        {
            OnImageDownloadCompleted(Fb_Id);
        }
    }

    void OnDisable()
    {
        // Unsubscribing stops disabled or destroyed objects from receiving later events.
        FacebookHelper.OnUserInviteImages -= OnImageDownloadCompleted;
    }

    void OnImageDownloadCompleted(string uid)
    {
        if (Fb_Id == uid)
        {
            var index = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == uid);
            // FindIndex gives -1 when the friend is not listed, so nothing changes until that
            // entry exists and its image is loaded.
            if (index > -1 && FacebookHelper.instance.lstServerFriendData[index].isImageLoaded)
            {
                GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[index].SpritePhoto;

                if (isMapProgress)
                {
                    // On the map, hides the sibling placeholder under the parent's "frame/image".
                    transform.parent.Find("frame/image").gameObject.SetActive(false);
                }
            }
        }
    }
}
