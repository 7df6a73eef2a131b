/*
 * Fills the player profile screen. It shows avatar, name, leaderboard rank, flight hours and owned
 * aircraft count, then skill cards unlocked by hours, mission badges for fully completed
 * categories, and the achievement completion share. Start runs once, either from Unity or earlier
 * through StartCustom. Each later enable recomputes everything. Social updates replace the avatar
 * and name whenever they arrive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuProfile : MonoBehaviour
{
    #region ATTRIBUTES
    [Header("Header")]
    public RawImage playerAvatar;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI rankingText;
    public TextMeshProUGUI flightHoursText;
    public TextMeshProUGUI aircraftOwnedText;

    [Header("Skill Level")]
    public GameObject studentCard;
    public GameObject privateCard;
    public GameObject commercialCard;
    public GameObject aceCard;

    [Header("Mission Badges")]
    public GameObject privateBadge;
    public GameObject commercialBadge;
    public GameObject warBadge;
    public GameObject exhibitionBadge;

    /// <summary>
    /// Flight-hour thresholds for each skill card. A card stays locked while its value is above the
    /// player's hours.
    /// </summary>
    public const int STUDENT_HOURS = 10;
    public const int PRIVATE_HOURS = 40;
    public const int COMMERCIAL_HOURS = 150;
    public const int ACE_HOURS = 500;

    /// <summary>
    /// The number of missions per category that must all be complete for its badge.
    /// </summary>
    const int privateMissionTotal = 5;
    const int commercialMissionTotal = 7;
    const int warMissionTotal = 6;
    const int exhibitionMissionTotal = 5;

    float flightHours;

    /// <summary>
    /// Becomes true after the first InitializeProfile. It gates refreshes in OnEnable and the
    /// unsubscribe in OnDestroy.
    /// </summary>
    bool initialized;

    bool Started;

    public TextMeshProUGUI percentageAchievment;
    public Slider sliderAchievment;

    public Color unlockedColor = Color.white;
    Color lockedColor = new Color(0f, 0f, 0f, 0.5f);
    #endregion

    /// <summary>
    /// Lets the profile be set up before its object is first enabled; Start then runs once, by
    /// whichever call comes first.
    /// </summary>
    public void StartCustom()
    {
        if (!Started)
        {
            Start();

            Started = true;
        }
    }

    #region UNITY
    void Start ()
    {
        if (Started)
        {
            return;
        }
        // Setting the flag here as well makes Unity's own Start return early after StartCustom has
        // already run it.
        Started = true;

        playerAvatar.texture = TGTools.Social.GetUserAvatar();
        playerName.text = TGTools.Social.GetUserName();

        InitializeProfile();

        TGTools.Social.onUpdatedSocialInformation += Social_onUpdatedSocialInformation;
    }

    void OnDestroy ()
    {
        if (initialized && TGTools.Social != null)
        {
            TGTools.Social.onUpdatedSocialInformation -= Social_onUpdatedSocialInformation;
        }
    }

    private void OnEnable()
    {
        // The first enable is skipped because Start performs the first fill.
        if (initialized)
        {
            InitializeProfile();
        }
    }
    #endregion

    #region METHODS
    void InitializeProfile()
    {
        int leaderboardRank = TGTools.Social.GetUserHighScore(TGTools.TGLeaderBoardID.EX).rank;

        // GameManager.FlightHours is divided by 3600 to convert seconds to hours.
        flightHours = GameManager.FlightHours/3600f;

        int aircraftOwned = 0;

        System.Collections.Generic.List<string> bundles = new System.Collections.Generic.List<string>();
        for (int i = 0; i < TGInApps.INAPPS.Length; i++)
        {
            if (TGInApps.INAPPS[i].customData == null)
                continue;

            if (TGInApps.INAPPS[i].customData.airplane)
            {
                if (TGTools.Billing.IsPurchased(TGInApps.INAPPS[i].bundle))
                {
                    bundles.Add(TGInApps.INAPPS[i].bundle);
                    // Each owned airplane bundle counts its stored quantity, and 1 when none is
                    // stored.
                    aircraftOwned += PlayerPrefs.GetInt("QT_" + TGInApps.INAPPS[i].bundle, 1);
                }
            }
        }

        // A rank of int.MaxValue is shown as "-".
        rankingText.text = leaderboardRank == int.MaxValue ? "-" : leaderboardRank.ToString();
        flightHoursText.text = flightHours.ToString("0.0");
        aircraftOwnedText.text = aircraftOwned.ToString();

        UpdateSkillLevel(studentCard, STUDENT_HOURS);
        UpdateSkillLevel(privateCard, PRIVATE_HOURS);
        UpdateSkillLevel(commercialCard, COMMERCIAL_HOURS);
        UpdateSkillLevel(aceCard, ACE_HOURS);

        UpdateMissionBadge(privateBadge, Mission.Category.Private, privateMissionTotal);
        UpdateMissionBadge(commercialBadge, Mission.Category.Commercial, commercialMissionTotal);
        UpdateMissionBadge(warBadge, Mission.Category.War, warMissionTotal);
        UpdateMissionBadge(exhibitionBadge, Mission.Category.Exhibition, exhibitionMissionTotal);

        var allLine = GetComponentsInChildren<AchievmentLine>();
        int done = 0;
        for (int i = 0; i < allLine.Length; i++)
        {
            allLine[i].setupLine();
            done += allLine[i].isThisLineDone ? 1 : 0;
        }
        // For example, 3 done lines out of 8 give 0.375, which shows as "37%" because the cast to
        // int truncates.
        float value = (float)done/allLine.Length;
        percentageAchievment.text = (int)(value * 100) + "%";
        sliderAchievment.value = value;

        if (!initialized)
        {
            initialized = true;
        }
    }

    public void ShowLeaderboard()
    {
        TGTools.Social.ShowLeaderboard(TGTools.TGLeaderBoardID.EX, true);
    }

    private void Social_onUpdatedSocialInformation(Texture2D PlayerPhoto, string Playertext)
    {
        // A null photo or empty name keeps the current value.
        if (PlayerPhoto != null)
        {
            playerAvatar.texture = PlayerPhoto;
        }

        if (Playertext != null && Playertext.Length > 0)
        {
            playerName.text = Playertext;
        }
    }

    void UpdateSkillLevel(GameObject skillCard, int requiredHours)
    {
        // For example, 45 hours unlocks the student and private cards, while commercial and ace
        // stay locked.
        bool locked = requiredHours > flightHours;

        Transform cardLocked = skillCard.transform.Find("Card Locked");

        cardLocked.gameObject.SetActive(locked);
    }

    void UpdateMissionBadge(GameObject missionBadge, Mission.Category category, int categoryTotal)
    {
        bool unlocked = true;

        for (int i = 0; i < categoryTotal; i++)
        {
            string missionKey = GameManager.GetMissionKey(i, category);

            int completed = PlayerPrefs.GetInt(missionKey, 0);

            // Only a stored value of exactly 1 counts as complete. The first incomplete mission
            // stops the check.
            if (completed != 1)
            {
                unlocked = false;

                break;
            }
        }

        Image badge = missionBadge.GetComponentInChildren<Image>();

        badge.color = unlocked ? unlockedColor : lockedColor;
    }
    #endregion
}
