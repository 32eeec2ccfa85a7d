/*
 * Tracks step counts per achievement, pays coins when an achievement's steps are reached, and
 * draws a scrollable list and pop-up notices with immediate-mode GUI. Start first loads saved
 * counts from PlayerPrefs, then indexes every configured AchievementDetails by name and its
 * structures by id, and builds an alphabetically sorted copy for display. IncrementAchievement
 * only queues steps. Update flushes the queue through ApplyIncrements every incrementTime seconds,
 * which clamps counts, saves them through DBhandler and pays rewards. Counts, pending steps and
 * notices live in static collections, so they outlive any one tracker, and Instance points at the
 * last tracker to wake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// One displayable achievement entry; being a struct, an edited copy must be written back into its
/// array to stick.
/// </summary>
[System.Serializable]
public struct AchievementStructure
{
    public Texture icon;
    public string id;
    public string name;
    public string title;
    public int steps;
    public int reward;
    /// <summary>
    /// unlocked, progressWidth and listingText are display caches that OnGUI fills when the list
    /// opens.
    /// </summary>
    public bool unlocked { get; set; }
    public float progressWidth { get; set; }

    public string listingText { get; set; }
}

public class AchievementTracker : MonoBehaviour
{
    public static AchievementTracker Instance = null;

    /// <summary>
    /// Keyed by AchievementDetails.name; one name can drive several structures.
    /// </summary>
    static Dictionary<string, AchievementDetails> achLookup = new Dictionary<string, AchievementDetails>();
    /// <summary>
    /// Step count per structure id; this whole dictionary is what gets serialized to JSON and
    /// saved.
    /// </summary>
    static Dictionary<string, int> currentAchievements = new Dictionary<string, int>();
    /// <summary>
    /// Steps waiting for the next ApplyIncrements, summed per structure id.
    /// </summary>
    static Dictionary<string, int> toBeIncremented = new Dictionary<string, int>();

    public bool showNotifications;
    public bool showAchievements;

    /// <summary>
    /// Coins per reward point, so a reward of 5 pays 100 coins.
    /// </summary>
    public int rewardMultiplier = 20;

    /// <summary>
    /// Seconds between flushes of queued increments.
    /// </summary>
    [SerializeField]
    private float incrementTime = 10;

    public AchievementDetails[] achievementDetails;
    /// <summary>
    /// Structure lookup by id, used for step limits, reward amounts and notice text.
    /// </summary>
    private Dictionary<string, AchievementStructure> achStructures = new Dictionary<string,AchievementStructure>();

    string lastSavedString = string.Empty;

    [SerializeField]
    Texture progressBack;
    [SerializeField]
    Texture progressFront;
    [SerializeField]
    Texture2D lockedBack;
    
    /// <summary>
    /// Display order built in Start, keyed by icon name followed by upper-cased title.
    /// </summary>
    AchievementStructure[] sortedAchievements;
    
    /// <summary>
    /// Notices are shown one at a time, and the front item is the one on screen.
    /// </summary>
    static Queue<string> notifications = new Queue<string>();

    float timeLastIncremented;
    /// <summary>
    /// Seconds left for the current notice; zero or less means no timer is running.
    /// </summary>
    float notificationTime;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Loading has to come before the loop below, which only seeds ids that have no count yet.
        if (PlayerPrefs.HasKey("Achievements"))
        {
            LoadAchievements(UnityEngine.PlayerPrefs.GetString("Achievements"));
        }

        timeLastIncremented = Time.time;

        SortedList tempAchList = new SortedList(); //to sort our achievements alphabetically

        //this first part checks through every listed achievement and stores them into our dictionary
        foreach (AchievementDetails details in achievementDetails)
        {
            // The lookups are static and survive a second Start, so existing keys are skipped
            // rather than added again.
            if (!achLookup.ContainsKey(details.name))
                achLookup.Add(details.name, details);
            
            for (int i = 0; i < details.structures.Length; i++)
            {
                AchievementStructure structure = details.structures[i];
                if (achStructures.ContainsKey(structure.id))
                    continue;

                achStructures.Add(structure.id, structure);

                // The struct is a copy, so the upper-cased title is written back into the details
                // array.
                structure.title = structure.title.ToUpper();
                details.structures[i] = structure;

                // The sort key joins icon name and title, so entries sharing an icon sort
                // together; an entry whose key is already present is left out of the list.
                string sortKey = (structure.icon ? structure.icon.name : string.Empty) + structure.title;
                if(!tempAchList.ContainsKey(sortKey))
                    tempAchList.Add(sortKey, structure);

                // Ids with a loaded count keep it, and new ids start at 0.
                if (!currentAchievements.ContainsKey(structure.id))
                    currentAchievements.Add(structure.id, 0);
            }
        }

        sortedAchievements = new AchievementStructure[tempAchList.Count];

        int totalReward = 0;

        for(int i=0;i < tempAchList.Count;i++) //store achievements in our sorted list
        {
            sortedAchievements[i] = (AchievementStructure)tempAchList.GetByIndex(i);
            // The logged total is the sum of reward × rewardMultiplier over all listed entries.
            totalReward += sortedAchievements[i].reward * rewardMultiplier;
        }

        print("Achievement count: " + sortedAchievements.Length + ";  Total reward: " + totalReward);
    }

    // Update is called once per frame
    void Update()
    {

        if (showNotifications)
        {
            // Each notice stays for 6 seconds and is then dequeued; on the next frame the else
            // branch starts the timer for the following notice.
            if (notificationTime > 0)
            {
                notificationTime -= Time.deltaTime;
                if (notificationTime <= 0)
                {
                    notifications.Dequeue();
                }
            }
            else
            {
                if (notifications.Count > 0)
                    notificationTime = 6;
            }
        }

        //"scroll" achievements if mouse is pressed and moved
        if (showAchievements)
            if (Input.GetMouseButton(0))
            {
                // On the press frame only lastMousePos is recorded, so the first drag delta isn't
                // measured from a stale position.
                if (!Input.GetMouseButtonDown(0))
                {
                    float yMove = lastMousePos.y - Input.mousePosition.y;
                    // The clamp keeps scrollPos between -achTotalHeight and 0, so the list can't
                    // scroll past either end.
                    scrollPos = Mathf.Clamp(scrollPos + yMove, -achTotalHeight, 0);
                }

                lastMousePos = Input.mousePosition;
            }

        // With incrementTime at 10, queued steps are applied at most once every 10 seconds.
        if (Time.time > timeLastIncremented + incrementTime)
        {
            ApplyIncrements();            
            timeLastIncremented = Time.time;
        }
    }

    //refresh our local achievements with data from the external json (and optionally merge the 2)
    public void LoadAchievements(string achJson, bool merge = false)
    {
        Dictionary<string, object> newStats = new Dictionary<string, object>();

        // Only deserialization is guarded; input that fails to parse logs a message and leaves the
        // counts unchanged.
        try
        {
            newStats = (Dictionary<string, object>)Json.Deserialize(achJson);
        }
        catch (System.Exception)
        {
            print("Parsing achievements failed");
            return;
        }

        if (newStats == null || newStats.Count == 0)
        {
            print("No achievements found");
            return;
        }

        string loadedStats = "Loaded achievement statuses:";
        foreach (KeyValuePair<string, object> stat in newStats)
        {
            int newVal = int.Parse(stat.Value.ToString());

            // With merge, a local 3 and a loaded 5 give 5, while a local 7 and a loaded 5 keep 7;
            // without merge the loaded value always wins.
            currentAchievements[stat.Key] = merge && currentAchievements.ContainsKey(stat.Key) ? Mathf.Max(currentAchievements[stat.Key], newVal)
                : newVal;

            loadedStats = loadedStats + "\n" + stat.ToString();
        }
        // With merge the combined dictionary is saved; otherwise the input string is stored as
        // given.
        UnityEngine.PlayerPrefs.SetString("Achievements", merge ? Json.Serialize(currentAchievements) : achJson);
        print(loadedStats);


        // Only a merge pushes the combined counts on to DBhandler.
        if (merge)
        {
            UpdateAchievements();
        }
    }

    public void UnlockAchievement(string achievementName)
    {
        if (!achLookup.ContainsKey(achievementName))
        {
            print("Achievement \"" + achievementName + "\" not found");
            return;
        }

        AchievementDetails details = achLookup[achievementName];

        // Every structure under the name is forced to its full steps, and only the ones not
        // already complete pay a reward, so repeated unlocks pay once.
        foreach (AchievementStructure structure in details.structures)
        {
            if (currentAchievements[structure.id] < structure.steps)
            {
                RewardAchievement(structure.id);
            }

            currentAchievements[structure.id] = structure.steps; //set achievement to max steps ie: unlocked
        }

        UpdateAchievements();
    }

    /// <summary>
    /// Unknown names are ignored. The steps are added to every structure under the name and held
    /// until the next flush.
    /// </summary>
    public void IncrementAchievement(string achievementName, int steps, bool immediately = false)
    {
        if(!achLookup.ContainsKey(achievementName))
        {
            return;
        }

        print("Incrementing " + achievementName);
        AchievementDetails details = achLookup[achievementName];

        foreach (AchievementStructure structure in details.structures)
        {
            if (toBeIncremented.ContainsKey(structure.id))
                toBeIncremented[structure.id] += steps;
            else
                toBeIncremented.Add(structure.id, steps);
        }

        if (immediately)
        {
            // Backdating the timer makes the interval check in the next Update pass, so the flush
            // happens on the next frame.
            timeLastIncremented = Time.time - incrementTime;
        }
    }

    void UpdateAchievements()
    {
        // Each save sends the full set of counts, not just the ones that changed.
        lastSavedString = Json.Serialize(currentAchievements).ToString();
        DBhandler.Instance.UpdateAchievements(lastSavedString);
    }

    void ApplyIncrements()
    {
        if (toBeIncremented.Count == 0)
            return;

        List<string> rewards = new List<string>();

        foreach (KeyValuePair<string, int> kv in toBeIncremented)
        {
            // Ids without a configured structure or without a count entry are dropped.
            if (!achStructures.ContainsKey(kv.Key))
                continue;

            if (currentAchievements.ContainsKey(kv.Key))
            {
                int currCount = currentAchievements[kv.Key];
                int maxSteps = achStructures[kv.Key].steps;

                // Complete entries are skipped, so they can't be rewarded again.
                if (currCount >= maxSteps)
                    continue;

                // For a count of 8, a max of 10 and 5 pending steps, the entry is rewarded and
                // min(13, 10) = 10 is stored.
                if (currCount + kv.Value >= maxSteps)
                    if (!rewards.Contains(kv.Key))
                        rewards.Add(kv.Key);

                currentAchievements[kv.Key] = Mathf.Min(currCount + kv.Value, maxSteps);
            }
        }

        // Pending steps are cleared here, so each queued step is applied only once.
        toBeIncremented.Clear();

        UpdateAchievements();

        RewardAchievements(rewards);
    }

    public void RewardAchievement(string rewardID)
    {
        List<string> rewards = new List<string>();
        rewards.Add(rewardID);
        RewardAchievements(rewards);
    }

    /// <summary>
    /// Adds reward × rewardMultiplier for each id to the Coins pref and queues a notice per id,
    /// then sends the player name and new total to DBhandler. Every id must exist in achStructures.
    /// </summary>
    public void RewardAchievements(List<string> rewardIDs)
    {
        print("Rewarding achievements " + rewardIDs);
        if (rewardIDs.Count == 0)
            return;

        int currCoins = UnityEngine.PlayerPrefs.GetInt("Coins", 0);

        foreach (string id in rewardIDs)
        {
            int reward = achStructures[id].reward * rewardMultiplier;
            currCoins += reward;
            notifications.Enqueue("You " + achStructures[id].name + "!");
        }

        UnityEngine.PlayerPrefs.SetInt("Coins", currCoins);

        ArrayList coins = new ArrayList();
        coins.Add(PlayerPrefs.GetString("playerName"));
        coins.Add(currCoins);

        DBhandler.Instance.SetCoins(coins);
    }

    void DebugAchievementUpdate(string achievement, bool success)
    {
        Debug.Log("Achievement \"" + achievement + "\" " + (success ? "updated" : "not updated"));
    }

    /// <summary>
    /// Scroll offset in pixels: 0 at the top, down to -achTotalHeight.
    /// </summary>
    float scrollPos = 0;
    Vector3 lastMousePos = Vector3.zero;
    GUIStyle lockedStyle;
    GUIStyle noStyle = new GUIStyle();
    GUIStyle achStyle;
    bool wasShowingAchievements;

    //layout vars
    Rect displayRect;
    Rect iconRect;
    Rect titleRect;
    Rect textRect;
    Rect progressRect;
    Rect stepsRect;
    /// <summary>
    /// How far the list reaches past the bottom of the screen; set on the frame the list opens.
    /// </summary>
    float achTotalHeight;
    float achHeight;

    void OnGUI()
    {
       
        // Nothing is drawn until GUIsetup reports that it is initialized.
        if (!GUIsetup.isInitialized) return;

        GUI.skin = GUIsetup.skin;

        // The styles copy GUI.skin entries, so they are built lazily here, inside OnGUI.
        if (achStyle == null)
        {
            achStyle = new GUIStyle(GUI.skin.label);
            achStyle.alignment = TextAnchor.UpperLeft;

            lockedStyle = new GUIStyle(GUI.skin.box);
            lockedStyle.normal.background = lockedBack;
        }

        if (showAchievements)
        {
            // Layout is computed from screen size once, when the list opens; later frames only
            // shift it by scrollPos.
            if (!wasShowingAchievements)
            {
                displayRect = new Rect(Screen.width * 0.025f, Screen.height * 0.02f, Screen.width * 0.95f, Screen.height * 0.2f);

                // The inner rects are relative to displayRect because they are drawn inside
                // GUILayout.BeginArea.
                iconRect = new Rect(displayRect.height * 0.2f, displayRect.height * 0.05f, displayRect.height * 0.9f, displayRect.height * 0.9f);
                titleRect = new Rect(displayRect.height * 1.2f, displayRect.height * 0.1f, displayRect.width - displayRect.height * 1.5f, displayRect.height * 0.25f);
                textRect = new Rect(titleRect.x, displayRect.height * 0.35f, titleRect.width, displayRect.height * 0.45f);
                progressRect = new Rect(titleRect.x, displayRect.height * 0.833f, titleRect.width, displayRect.height * 0.067f);
                stepsRect = new Rect(progressRect);

                // Rows advance by 22% of screen height while each box is 20% tall, which leaves a
                // 2% gap between rows.
                achHeight = Screen.height * 0.22f;
            }
            else
            {
                displayRect.y = scrollPos + Screen.height * 0.02f;

            }

            for (int i = 0; i < sortedAchievements.Length; i++)
            {
                if (displayRect.yMin >= 0 || displayRect.yMax <= Screen.height)
                {
                    AchievementStructure structure = sortedAchievements[i];

                    // Text and progress are cached only on the opening frame, so counts that
                    // change while the list is open show up only after it is reopened.
                    if (!wasShowingAchievements)
                    {
                        // The "(count/steps)" suffix appears only for entries with more than one
                        // step.
                        structure.listingText = "<size=" + (int)(achStyle.fontSize * 0.8f) + "> " + structure.name + (structure.steps > 1 ? "        ("
                                + currentAchievements[structure.id] + "/" + structure.steps + ")" : string.Empty) + "</size>";
                        structure.unlocked = currentAchievements[structure.id] == structure.steps;

                        // The fill width is the completed fraction of the bar width: 3 of 10 steps
                        // on a 400-pixel bar gives 120.
                        structure.progressWidth = progressRect.width * Mathf.Clamp01((float)currentAchievements[structure.id] / structure.steps);
                        sortedAchievements[i] = structure;
                    }

                    GUILayout.BeginArea(displayRect, structure.unlocked ? GUI.skin.box : lockedStyle);

                    GUI.DrawTexture(iconRect, structure.icon);
                    GUI.Label(titleRect, structure.title, achStyle);
                    GUI.Label(textRect, structure.listingText, achStyle);

                    // The width is reset on every row because stepsRect shares progressRect's
                    // position but takes its own width per entry.
                    progressRect.width = titleRect.width;
                    GUI.DrawTexture(progressRect, progressBack);
                    stepsRect.width = structure.progressWidth;
                    GUI.DrawTexture(stepsRect, progressFront);

                    GUILayout.EndArea();
                }

                displayRect.y += achHeight;
            }

            // For 10 rows, y runs from 0.02 to 2.22 screen heights, so the list can scroll 1.22
            // screen heights.
            if (!wasShowingAchievements)
                achTotalHeight = Mathf.Max(0, displayRect.y - Screen.height);
        }

        // This flag is updated after drawing, so the opening-frame setup above runs once per
        // opening.
        if (wasShowingAchievements != showAchievements)
            wasShowingAchievements = showAchievements;

        if (notifications != null && showNotifications && notifications.Count > 0)
        {
            GUILayout.BeginArea(new Rect(Screen.width * 0.3f, Screen.height * 0.33f, Screen.width * 0.4f, Screen.height * 0.33f), GUI.skin.box);
            GUILayout.Label(notifications.Peek());


            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // OK dequeues the notice at once, and setting the timer to -1 lets Update start a
            // fresh 6 seconds for the next notice.
            if (GUILayout.Button("OK", GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f)))
            {
                notificationTime = -1;
                notifications.Dequeue();
            }

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.EndArea();
        }
    }
}
