/*
 * Shows the tournament leaderboard. On enable it asks the TournamentController for the user list
 * and subscribes to its events; when the list arrives FillData rebuilds the rows, giving each
 * entry a rank, a badge and a gift-box sprite, and when a data fetch reports false the screen
 * closes itself. Other players get cloned rows that are destroyed on the next fill, while the
 * local player's fixed row and the separate PlayerDetails display are reused. The content size
 * saved in Awake is the base that FillData enlarges when the bottom panel is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TournamentScreen : MonoBehaviour
{
    public Transform PlayerContainer;
    public Transform PlayerDetails;
    public Transform UserContainer;
    public List<Sprite> BadgeImages;
    public List<Sprite> GiftBoxImages;

    public GameObject BottomPanel;
    public GameObject txtLoading;

    public RectTransform DragContent;

    List<GameObject> lstObjects = new List<GameObject>();
    Vector2 contentSize;

    /// <summary>
    /// Rebuilds every row from lstTournamentPlayersDetails. Index keeps the local player's rank and
    /// stays 0 when the player is not in the list, which also hides the bottom panel below.
    /// </summary>
    void FillData()
    {
        int Index = 0;
        txtLoading.SetActive(false);
        // Clones from the previous fill are destroyed so repeated list events do not stack rows;
        // the fixed player row is not in lstObjects and survives.
        foreach (GameObject obj in lstObjects)
        {
            Destroy(obj);
        }
        lstObjects.Clear();
        if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails != null)
        {
            if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
            {
                int Rank = 1, counter = 0;
                if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
                {
                    // Equal scores share a rank and the next score skips ahead, which relies on
                    // equal scores sitting next to each other in the list. For scores 50, 50, 40
                    // the distinct list is 50, 40: entries 0 and 1 match 50 and keep rank 1, entry
                    // 2 differs, counter moves to 40 and rank becomes i + 1 = 3.
                    List<int> DistinctScoreList = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                    for (int i = 0; i < Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count; i++)
                    {
                        Transform tempPlayer;
                        TournamentPlayersDetails _TournamentPlayersDetails = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i];
                        if (DistinctScoreList[counter] == Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                        {
                            Rank = Rank;
                        }
                        else
                        {
                            counter++;
                            Rank = i + 1;
                        }
                        // Entries are matched to the local player by Unique_Id; every other entry
                        // gets a clone of the UserContainer template under the same parent,
                        // tracked in lstObjects, with unit scale and zero anchored position.
                        if (_TournamentPlayersDetails.Unique_Id != DataBaseManager.UniqueId)
                        {
                            tempPlayer = Instantiate(UserContainer.gameObject).transform;
                            lstObjects.Add(tempPlayer.gameObject);
                            tempPlayer.SetParent(UserContainer.parent);
                            tempPlayer.localScale = Vector3.one;
                            tempPlayer.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        }
                        else
                        {
                            // The local player's rank is also written to PlayerDetails, which
                            // follows the same badge and gift-box rules as the row itself.
                            tempPlayer = PlayerContainer;
                            // The fixed rows are reused by every fill: the last fill's badges go.
                            for (int b = 1; b <= 4; b++)
                            {
                                PlayerDetails.Find("badge-" + b).gameObject.SetActive(false);
                                tempPlayer.Find("badge-" + b).gameObject.SetActive(false);
                            }
                            // The gift box shows again for a rank back in the top ten.
                            PlayerDetails.Find("img-frame").gameObject.SetActive(true);
                            tempPlayer.Find("img-frame").gameObject.SetActive(true);

                            if (Rank < 4)
                            {
                                PlayerDetails.Find("badge-" + Rank).gameObject.SetActive(true);
                                PlayerDetails.Find("badge-" + Rank + "/txt-badge").GetComponent<Text>().text = Rank.ToString();
                            }
                            else
                            {
                                PlayerDetails.Find("badge-4").gameObject.SetActive(true);
                                PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = Rank.ToString();
                            }
                            Index = Rank;

                            // Gift boxes follow three bands: ranks 1 to 3 take GiftBoxImages[0] to
                            // [2], ranks 4 to 10 share the last sprite in the list, and from rank
                            // 11 on the frame is hidden. For rank 7 the sprite is
                            // GiftBoxImages[Count - 1].
                            if (Rank < 4)
                            {
                                PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[Rank - 1];
                                PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                            }
                            else if (Rank < 11)
                            {
                                PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                                PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                            }
                            else
                            {
                                PlayerDetails.Find("img-frame").gameObject.SetActive(false);
                            }
                            // PlayerDetails shows the controller's TournamentTotalScore rather
                            // than the entry's Score used on the rows.
                            PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();

                            // Moves the reused player row after the children already under its
                            // parent, at the point in the loop where its rank falls.
                            tempPlayer.SetAsLastSibling();
                        }


                        // Shared by both kinds of row: activation, then badge, frame, name and
                        // score. Ranks 1 to 3 use their own badge object; every later rank shows
                        // its number on badge-4.
                        tempPlayer.gameObject.SetActive(true);
                        if (Rank < 4)
                        {
                            tempPlayer.Find("badge-" + Rank).gameObject.SetActive(true);
                            tempPlayer.Find("badge-" + Rank + "/txt-badge").GetComponent<Text>().text = Rank.ToString();
                            tempPlayer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[Rank - 1];
                            tempPlayer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            tempPlayer.Find("badge-4").gameObject.SetActive(true);
                            tempPlayer.Find("badge-4/txt-badge").GetComponent<Text>().text = Rank.ToString();
                            if (Rank < 11)
                            {
                                tempPlayer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                                tempPlayer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                            }
                            else
                            {
                                tempPlayer.Find("img-frame").gameObject.SetActive(false);
                            }
                        }
                        tempPlayer.Find("txt-name").GetComponent<Text>().text = _TournamentPlayersDetails.Name;
                        tempPlayer.Find("reward-panel/txt-reward").GetComponent<Text>().text = _TournamentPlayersDetails.Score.ToString();
                    }
                }
            }
        }
        // When the player's rank is below 6 the bottom panel is hidden and the scroll content
        // grows by 100 over its first size to fill the space, once however many fills run.
        if (Index < 6)
        {
            BottomPanel.SetActive(false);
            Vector2 size = contentSize;
            DragContent.sizeDelta = new Vector2(size.x, size.y + 100);
        }
        else
        {
            BottomPanel.SetActive(true);
        }

    }

    public void OnCloseButtonClick(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            OnClose();
        }
    }

    void OnClose()
    {
        GameController.instance.OnBackButtonPressed();
    }

    void Awake()
    {
        // Read before any FillData call can enlarge the content.
        contentSize = DragContent.sizeDelta;
    }

    /// <summary>
    /// Touch is blocked for a second while the screen opens, and the bottom panel stays hidden
    /// until a fill decides it.
    /// </summary>
    void OnEnable()
    {
        BottomPanel.SetActive(false);
        GameController.instance.DisableTouchForDelay(1);
        Singleton<TournamentController>.Instance.GetUsersList();
        // Handlers are added here and removed in OnDisable, so a hidden screen does not react to
        // list or data events.
        TournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
    }

    /// <summary>
    /// A false result closes the screen through the back-button handler.
    /// </summary>
    private void TournamentController_OnTournamentDataFetched(bool obj)
    {
        if (!obj)
        {
            GameController.instance.OnBackButtonPressed();
        }
    }

    private void TournamentController_OnTournamentUserListFetched()
    {
        FillData();
    }

    void OnDisable()
    {
        TournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
    }
}
