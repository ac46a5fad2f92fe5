/*
 * Fills a fixed set of prize slots from a race event's reward. Refresh stores the event's reward
 * and win condition, ChosePrizesToDisplay builds an ordered list of the reward kinds that are
 * present, and RefreshElements writes one kind into each slot and hides the rest. The
 * m_shortStrings flag chooses compact labels over full sentences. A car prize loads its thumbnail
 * sprite asynchronously, and only the most recently requested path is applied.
 */
using HutchPartyCache;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceEventPrizesElement : MonoBehaviour
{
    /// <summary>
    /// Slots are filled in order; if there are more reward kinds than slots, the extra kinds are
    /// not shown.
    /// </summary>
    [SerializeField] Prize[] m_prizes;
    [SerializeField] bool m_shortStrings;

    private RaceEventReward m_raceReward;
    private RaceEventWinCondition m_raceWinCondition;
    private List<RaceEventRewardType> m_prizesToShow = new List<RaceEventRewardType>();

    /// <summary>
    /// Holds the thumbnail path most recently requested, so that an earlier load that finishes late
    /// is discarded.
    /// </summary>
    private string m_pendingCarImagePath = string.Empty;

    [System.Serializable]
    public class Prize
    {
        [SerializeField] GameObject m_root;
        [SerializeField] HutchText m_label;
        [SerializeField] HutchImage m_thumbnail;

        public GameObject Root { get { return m_root; } }
        public HutchText Label { get { return m_label; } }
        public HutchImage Thumbnail { get { return m_thumbnail; } }
    }

    /// <summary>
    /// Order is tier unlock, car, cash for win, then cash per overtake. Example: a reward with
    /// unlock tier 3 and 500 cash for win gives [TierToUnlockForWin, CashForWin]. A null reward
    /// leaves the list empty, which hides every slot.
    /// </summary>
    void ChosePrizesToDisplay()
    {
        m_prizesToShow.Clear();

        if(m_raceReward != null)
        {
            if (m_raceReward.m_unlockTier > 0)
                m_prizesToShow.Add ( RaceEventRewardType.TierToUnlockForWin );

            // A car prize is listed only when its reward id is valid.
            if (m_raceReward.m_additionalRewardType == AdditionalRewardType.Car && m_raceReward.m_additionalRewardId.IsValid)
                m_prizesToShow.Add ( RaceEventRewardType.CarToUnlockForWin );

            if (m_raceReward.m_cashForWin > 0)
                m_prizesToShow.Add ( RaceEventRewardType.CashForWin );

            if (m_raceReward.m_cashPerOvertake > 0)
                m_prizesToShow.Add ( RaceEventRewardType.CashPerOvertake );
        }
    }

    void RefreshElements()
    {
        int resultCount = m_prizesToShow.Count;
        int prizesCount = m_prizes.Length;

        // Slot i shows prize i while i is below the prize count. With four slots and two prizes,
        // slots 2 and 3 are hidden.
        for(int i = 0; i < prizesCount; ++i)
        {
            if (i < resultCount)
            {
                switch (m_prizesToShow[i])
                {
                    case RaceEventRewardType.CashForWin:
                        if (m_prizes [i].Label != null)
                        {
                            // The short form shows only the coloured amount.
                            if (m_shortStrings) {
                                m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color>"
                                    , Palette.GetHexColourString(Palette.Key.Cash)
                                    , m_raceReward.m_cashForWin);
                            }
                            else
                            {
                                // add the text based on the race win condition type
                                switch (m_raceWinCondition.m_type)
                                {
                                case RaceEventWinConditionType.Position:
                                    // add suffix for position
                                    if (m_raceWinCondition.m_param == 1) {
                                        m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color> FOR 1ST PLACE"
                                            , Palette.GetHexColourString(Palette.Key.Cash)
                                            , m_raceReward.m_cashForWin);
                                    }
                                    else if (m_raceWinCondition.m_param == 2) {
                                        m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color> FOR 2ND PLACE"
                                            , Palette.GetHexColourString(Palette.Key.Cash)
                                            , m_raceReward.m_cashForWin);
                                    }
                                    else if (m_raceWinCondition.m_param == 3) {
                                        m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color> FOR 3RD PLACE"
                                            , Palette.GetHexColourString(Palette.Key.Cash)
                                            , m_raceReward.m_cashForWin);
                                    }
                                    else {
                                        m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color> FOR {2}TH PLACE"
                                            , Palette.GetHexColourString(Palette.Key.Cash)
                                            , m_raceReward.m_cashForWin
                                            , m_raceWinCondition.m_param);
                                    }
                                    break;
                                case RaceEventWinConditionType.DriftingDistance:
                                    // The win condition parameter is inserted as a distance in
                                    // metres.
                                    m_prizes[i].Label.text = string.Format("<color=#{0}>${1}</color> FOR DRIFTING {2}m", Palette.GetHexColourString(Palette.Key.Cash), m_raceReward.m_cashForWin, m_raceWinCondition.m_param);
                                    break;
                                case RaceEventWinConditionType.DraftingDistance:
                                    m_prizes[i].Label.text = string.Format("<color=#{0}>${1}</color> FOR DRAFTING {2}m", Palette.GetHexColourString(Palette.Key.Cash), m_raceReward.m_cashForWin, m_raceWinCondition.m_param);
                                    break;
                                case RaceEventWinConditionType.AirTime:
                                    // For air time, the parameter is inserted as seconds.
                                    m_prizes[i].Label.text = string.Format("<color=#{0}>${1}</color> FOR {2}s AIR TIME", Palette.GetHexColourString(Palette.Key.Cash), m_raceReward.m_cashForWin, m_raceWinCondition.m_param);
                                    break;
                                }
                            }
                        }
                        // The thumbnail is hidden for prizes that are not cars, so a slot that
                        // showed a car before does not keep its picture.
                        if (m_prizes [i].Thumbnail != null) {
                            m_prizes [i].Thumbnail.gameObject.SetActive (false);
                        }
                        break;
                    case RaceEventRewardType.GoldForWin:
                        if (m_prizes [i].Label != null) {
                            if (m_shortStrings) {
                                m_prizes [i].Label.text = string.Format ( "<color=#{0}>G{1}</color>"
                                    , Palette.GetHexColourString(Palette.Key.Gold)
                                    , m_raceReward.m_goldForWin );
                            }
                            else
                            {
                                m_prizes [i].Label.text = string.Format ("<color=#{0}>G{1}</color> FOR 1ST PLACE"
                                    , Palette.GetHexColourString(Palette.Key.Gold)
                                    , m_raceReward.m_goldForWin );
                            }
                        }
                        if (m_prizes[i].Thumbnail != null) {
                            m_prizes [i].Thumbnail.gameObject.SetActive (false);
                        }
                        break;
                    case RaceEventRewardType.CarToUnlockForWin:
                        CarData carData = CarDatabase.GetByGuid ( m_raceReward.m_additionalRewardId );
                        if (m_prizes [i].Label != null && carData != null) {
                            m_prizes [i].Label.text = carData.DisplayName;
                        }
                        // The thumbnail load is a coroutine, which Unity can start only while this
                        // GameObject is active in the hierarchy; when it is inactive, the
                        // thumbnail is left as it is.
                        if (m_prizes [i].Thumbnail != null && gameObject.activeInHierarchy)
                        {
                            // The sprite is loaded from Resources at the model name plus "_Thumb".
                            string carImagePath = carData.ModelName + "_Thumb";                           
                            StartCoroutine(LoadCarImage(carImagePath, m_prizes[i].Thumbnail));
                        }
                        break;
                    case RaceEventRewardType.TierToUnlockForWin:
                        if (m_prizes [i].Label != null) {
                            if (m_shortStrings) {
                                m_prizes [i].Label.text = string.Format ("T{0}", m_raceReward.m_unlockTier);
                            } else {
                                m_prizes [i].Label.text = string.Format ("UNLOCK TIER {0}!", m_raceReward.m_unlockTier);
                            }
                        }
                        if (m_prizes [i].Thumbnail != null) {
                            m_prizes [i].Thumbnail.gameObject.SetActive (false);
                        }
                        break;
                    case RaceEventRewardType.CashPerOvertake:
                        if (m_prizes [i].Label != null) {
                            if (m_shortStrings) {
                                m_prizes [i].Label.text = string.Format ( "<color=#{0}>${1}</color>"
                                    , Palette.GetHexColourString(Palette.Key.Cash)
                                    , m_raceReward.m_cashPerOvertake );
                            }
                            else
                            {
                                m_prizes [i].Label.text = string.Format ("<color=#{0}>${1}</color> PER OVERTAKE"
                                    , Palette.GetHexColourString(Palette.Key.Cash)
                                    , m_raceReward.m_cashPerOvertake );
                            }
                        }
                        if (m_prizes [i].Thumbnail != null) {
                            m_prizes [i].Thumbnail.gameObject.SetActive (false);
                        }
                        break;
                }

                // The root is activated only after the slot's content has been written.
                m_prizes [i].Root.SetActive (true);
            }
            else
            {
                m_prizes [i].Root.SetActive (false);
            }
        }
    }

    IEnumerator<YieldInstruction> LoadCarImage(string carImagePath, HutchImage carImage)
    {
        // If another load starts before this one finishes, this path is overwritten and this
        // result is dropped. For example, loading A and then B shows only B, even if A completes
        // last.
        m_pendingCarImagePath = carImagePath;
        ResourceRequest request = Resources.LoadAsync<Sprite>(carImagePath);
        yield return request;
        if(m_pendingCarImagePath == carImagePath)
        {
            carImage.sprite = request.asset as Sprite;
            // White leaves the sprite untinted.
            carImage.color = Color.white;
            m_pendingCarImagePath = string.Empty;
            // The thumbnail becomes visible only once its sprite has arrived.
            carImage.gameObject.SetActive(true);
        }
    }

    // public
    public void Refresh(RaceEventData raceEventData)
    {       
        // setup the reward and win condition data
        if (raceEventData != null)
        {
            m_raceReward = raceEventData.GetReward();
            m_raceWinCondition = raceEventData.GetWinCondition();
        }
        else
        {
            m_raceReward = null;
            m_raceWinCondition = null;
        }

        ChosePrizesToDisplay();
        RefreshElements();
    }
}
