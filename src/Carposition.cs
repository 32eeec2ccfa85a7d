/*
 * Tracks one networked car's race progress and draws the local player's race HUD. Progress is
 * measured as pastDistance plus the straight-line distance from previousCheckpoint. The owning
 * client compares that value frame to frame to spot driving backwards. The server ranks cars by
 * where this car's transform sits in the spawn script's shared carList and pushes the result to
 * other peers with SetPosition, while SetTotal keeps the racer count in step. Lap changes travel
 * as buffered RPCs so every peer's lap counter moves together. Passing the final lap fires
 * achievements, calls the spawn script's EndGame and disconnects five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Carposition : MonoBehaviour
{
    public string playerName;
    public int carColor;
    public int winStreak;
    /// <summary>
    /// position is 1-based, lastPosition holds the value from the previous periodic check, and
    /// total is the racer count shown after the slash.
    /// </summary>
    public int position = 1, lastPosition = 1, total = 4;
    public float pastDistance;
    public float distanceCovered;
    /// <summary>
    /// Previous frame's distance; if it is larger than the current one, the car got closer to the
    /// previous checkpoint, which the wrong-way check treats as backwards driving.
    /// </summary>
    float lastDistanceCovered;
    float lapTime;
    /// <summary>
    /// Time of the next overtaking check, moved on by period after each check.
    /// </summary>
    float nextActionTime;
    public float period = 1.0f;
    /// <summary>
    /// isBoosting is true while a boost runs; wasBoosting stays true for 2 seconds after it ends,
    /// so overtakes just after a boost still count.
    /// </summary>
    bool isBoosting, wasBoosting;
    public int laps;
    public int totalLaps = 2;
    bool almostFinished;
    bool photoFinishChance;
    public Transform previousCheckpoint;
    public Transform nextCheckpoint;
    GameObject spawnPoint;
    public bool finished;
    /// <summary>
    /// Replaced in Start by the spawn script's list; on the server its order is the race order.
    /// </summary>
    List<Transform> carList = new List<Transform>();
    GameObject countdown;
    public GUIStyle positionDispStyle;
    GUIStyle nameDispStyle;
    /// <summary>
    /// Seconds of backwards movement: over 3 shows the wrong-way warning, over 6 resets the car.
    /// </summary>
    float wrongDirectionBuffer;
    bool wrongDirection;
    float wrongDistance;
    /// <summary>
    /// Screen y positions of the name labels, one per race position 1 to 4.
    /// </summary>
    float[] namepos =
        new float[4] { Screen.height * .3f, Screen.height * 0.35f, Screen.height * 0.4f, Screen.height * 0.45f };
    [System.NonSerialized]
    static bool isRaceComplete;
    /// <summary>
    /// Last lap number that granted missiles; starting at -1 lets the first lap-up grant them.
    /// </summary>
    int lastMissileGivingLap = -1;
    public string messageToDisplay = string.Empty;
    public float messageDisplayEnd;
    bool raceEnded;
    GUIStyle messageStyle;

    public virtual void Start()
    {
        isRaceComplete = false;
        totalLaps = 2;
        // The font scales with the screen's geometric mean. For example, 1920x1080 gives
        // sqrt(2073600) = 1440, times 0.04 = 57.6, floored to 57. The name style is copied after
        // this, so it gets 57 * 0.6 = 34.
        positionDispStyle.fontSize = Mathf.FloorToInt(Mathf.Sqrt(Screen.width * Screen.height) * .04f);
        nameDispStyle = new GUIStyle(positionDispStyle);
        nameDispStyle.fontSize = Mathf.FloorToInt(nameDispStyle.fontSize * 0.6f);
        countdown = GameObject.FindGameObjectWithTag("Countdown");
        previousCheckpoint = GameObject.FindGameObjectWithTag("Starting line").transform;
        spawnPoint = GameObject.Find("SpawnPoint");
        Nonauthoritative_Spawnscript nonAuthSpawnScript =
            (Nonauthoritative_Spawnscript)FindObjectOfType(typeof(Nonauthoritative_Spawnscript));
        carList = nonAuthSpawnScript.carList;
        // Only the owner reads its saved name, colour and streak, then sends them buffered so
        // peers that join later also get them.
        if (networkView.isMine)
        {
            playerName = PlayerPrefs.GetString("playerName", "no value found");
            carColor = PlayerPrefs.GetInt("CarColour", 0);
            winStreak = PlayerPrefs.GetInt("WinStreak", 0);
            TextureChanger texChanger =
                (TextureChanger)GetComponentInChildren(typeof(TextureChanger));
            texChanger.SetTexture(carColor);
            networkView.RPC("SetPrefs", RPCMode.OthersBuffered, playerName, carColor);
        }
        FindTotal();
    }

    public virtual void LapUp(int giveMissiles)
    {
        // AllBuffered runs LapUpRPC on the owner too, keeping every copy's lap count equal.
        networkView.RPC("LapUpRPC", RPCMode.AllBuffered, giveMissiles);
    }

    public virtual void FindTotal()
    {
        if (Network.isServer)
        {
            // For the MobileGlobal server type the server itself is not counted as a racer. With 3
            // connections, total is 3 there and 4 otherwise.
            if (PlayerPrefs.GetString("serverType", string.Empty) == "MobileGlobal")
                total = Network.connections.Length;
            else total = Network.connections.Length + 1;
            networkView.RPC("SetTotal", RPCMode.OthersBuffered, total);
        }
    }

    [RPC]
    public virtual void SetTotal(int tot)
    {
        total = tot;
    }

    [RPC]
    public virtual IEnumerator LapUpRPC(int giveMissiles)
    {
        laps++;
        print("laps = " + laps + ", Total laps = " + totalLaps);
        // laps > 1 leaves out the first lap-up.
        if (networkView.isMine && lapTime < 75 && laps > 1)
            AchievementTracker.Instance.UnlockAchievement("Hot lap");
        // With totalLaps 2, the third lap-up ends the race.
        if (laps > totalLaps)
        {
            print("Race complete!");
            countdown.animation.Play("race_complete");
            if (networkView.isMine)
            {
                if (position == 1)
                {
                    AchievementTracker.Instance.UnlockAchievement("First online 1st");
                    AchievementTracker.Instance.IncrementAchievement("Win online", 1);
                    winStreak++;
                    PlayerPrefs.SetInt("WinStreak", winStreak);
                    // Only the exact streak values 3, 5 and 10 unlock; the streak is saved in
                    // PlayerPrefs and reset to 0 on any loss.
                    if (winStreak == 3)
                    {
                        AchievementTracker.Instance.UnlockAchievement("Hot streak 3");

                        print("Winstreak 3");
                    }
                    else if (winStreak == 5)
                    {
                        AchievementTracker.Instance.UnlockAchievement("Hot streak 5");
                        print("Winstreak 5");
                    }
                    else if (winStreak == 10)
                    {
                        AchievementTracker.Instance.UnlockAchievement("Hot streak 10");
                        print("Winstreak 10");
                    }
                    // Set in Update when an overtake happens after CrossedLastCheckpoint on the
                    // final lap.
                    if (photoFinishChance)
                    {
                        AchievementTracker.Instance.UnlockAchievement("Photo finish");
                        print("Photo finish achieved");
                    }
                }
                else
                {
                    AchievementTracker.Instance.IncrementAchievement("Lose races", 1);
                    winStreak = 0;
                    PlayerPrefs.SetInt("WinStreak", winStreak);
                }
            }


            // We have to send a message to all the nonauthoritative client that they can't spawn any more car and save their current
            //Position before this object is destroyed.
            if (Network.isServer)
                Debug.Log("This is the end of game" + playerName);
            Nonauthoritative_Spawnscript nonAuthSpawnScript = (Nonauthoritative_Spawnscript)FindObjectOfType(typeof(Nonauthoritative_Spawnscript));
            // Runs on every peer's copy of this car, not just the owner's.
            nonAuthSpawnScript.EndGame(playerName, this);

            // Disconnect from the server after 5 seconds
            try
            {
                // An exception stops the loop, but it is caught so the flag, the wait and the
                // disconnect still run.
                for (int i = 0; i < carList.Count; i++)
                    ((CarArcade)carList[i].GetComponent(typeof(CarArcade))).SetPlayerControl(null);
            }
            catch (System.Exception e)
            {
                print(e.ToString());
            }
            isRaceComplete = true;
            yield return new WaitForSeconds(5);

            DBhandler.displayLeaderboards = true;
            Network.Disconnect();
        }
        else if (laps > lastMissileGivingLap)
        {
            lapTime = 0;
            MissileHolder missileHolder =
                (MissileHolder)GetComponent(typeof(MissileHolder));
            missileHolder.ChangeNumMissiles(giveMissiles);
            lastMissileGivingLap = laps;
        }
    }

    public virtual void LapDown()
    {
        // Buffered like LapUp, so late joiners replay both and reach the same count.
        networkView.RPC("LapDownRPC", RPCMode.AllBuffered);
    }

    [RPC]
    public virtual void LapDownRPC()
    {
        laps--;
    }

    [RPC]
    public virtual void SetPrefs(string newPlayerName, int newCarColor)
    {
        playerName = newPlayerName;
        carColor = newCarColor;
        TextureChanger texChanger = (TextureChanger)GetComponentInChildren(typeof(TextureChanger));
        texChanger.SetTexture(carColor);
        // Each remote car reporting its prefs tells the server's spawn script it is ready.
        if (Network.isServer)
        {
            Nonauthoritative_Spawnscript spawnScript = (Nonauthoritative_Spawnscript)FindObjectOfType(typeof(Nonauthoritative_Spawnscript));
            spawnScript.Ready();
        }
    }

    public virtual void Update()
    {
        // Runs on every peer, not only the owner, so each copy's lap timer keeps counting.
        lapTime += Time.deltaTime;
        // Saving the last Distance Covered for calculating change
        lastDistanceCovered = distanceCovered;
        // Updating distance covered
        distanceCovered = pastDistance + Vector3.Distance(transform.position, previousCheckpoint.position);

        // Only the owning client checks overtakes and direction, and only until the race is over.
        if (networkView.isMine && laps <= totalLaps)
        {
            // Periodically check player position
            if (Time.time > nextActionTime)
            {
                // Steps by period from the previous target rather than from now. If play starts
                // late, checks run on consecutive frames until nextActionTime catches up with
                // Time.time.
                nextActionTime += period;

                // Increments by the size of the jump. Going from 3rd to 1st adds 2 to Overtake.
                if (position > lastPosition)
                {
                    AchievementTracker.Instance.IncrementAchievement("Be overtaken", position - lastPosition);
                    print("Was overtaken " + lastPosition + " to " + position);
                }
                else if (position < lastPosition)
                {
                    AchievementTracker.Instance.IncrementAchievement("Overtake", lastPosition - position);
                    print("Overtook" + lastPosition + " to " + position);
                    if (isBoosting || wasBoosting)
                    {
                        AchievementTracker.Instance.IncrementAchievement("Overtake boost", lastPosition - position);
                        print("Overtook while boosting like a boss!");
                    }
                    if (almostFinished == true)
                    {

                        photoFinishChance = true;
                        print("photofinshchance");
                    }
                }

                lastPosition = position;
            }

            // Small detection for wrong direction
            if (lastDistanceCovered > distanceCovered)
                wrongDirectionBuffer += Time.deltaTime;
            else
                wrongDirectionBuffer = Mathf.Clamp01(wrongDirectionBuffer - Time.deltaTime);

            if (wrongDirectionBuffer > 3 && !wrongDirection)
            {
                wrongDirection = true;
                countdown.animation.Play("wrong_way_start");
            }

            if (wrongDirectionBuffer > 6)
            {
                // The buffer is zeroed here, so the check below also ends the warning in the same
                // frame.
                SendMessage("ResetTheCar", 0.5f);
                wrongDirectionBuffer = 0;
            }

            if (wrongDirectionBuffer == 0 && wrongDirection)
            {
                wrongDirection = false;
                countdown.animation.Play("wrong_way_end");
            }
        }

        //Updating Position
        if (Network.isServer)
        {
            // A local that shadows the field, used only to detect a change. A transform missing
            // from carList gives IndexOf -1, so position 0.
            int lastPosition = position;
            position = carList.IndexOf(transform) + 1;
            if (lastPosition != position)
                networkView.RPC("SetPosition", RPCMode.Others, position);
        }
    }

    // Sent by the wrong-way check: after the delay, back on the last checkpoint facing the next.
    public virtual IEnumerator ResetTheCar(float delay)
    {
        yield return new WaitForSeconds(delay);
        ResetToLastCheckpoint();
        ResetDirection();
    }

    public virtual void ResetDirection()
    {
        // Faces from the previous checkpoint toward its nextCheckpoint. Because ResetTheCar calls
        // this after the position reset, it overrides the checkpoint's forward set there.
        Vector3 dir = ((Checkpoint)previousCheckpoint.GetComponent(typeof(Checkpoint))).nextCheckpoint.transform.position - previousCheckpoint.transform.position;
        dir = dir.normalized;
        transform.forward = dir;
    }

    public virtual void ResetToLastCheckpoint()
    {
        RaycastHit hit;
        // Casts down up to 10 units, against layer 8 only. If nothing is hit, the car is not
        // moved, but ResetDirection still turns it.
        if (Physics.Raycast(previousCheckpoint.transform.position, Vector3.down,
            out hit, 10, (1 << 8)))
        {
            // Placed one unit above the hit point.
            transform.position = hit.point + Vector3.up;
            transform.forward = previousCheckpoint.transform.forward;
        }
    }

    public virtual void SetStateTrue()
    {
        isBoosting = true;
    }

    public virtual void SetStateFalse()
    {
        isBoosting = false;
        wasBoosting = true;
        // Clears wasBoosting 2 seconds after the boost ends.
        Invoke("SetOldStateFalse", 2);
    }

    public virtual void SetOldStateFalse()
    {
        wasBoosting = false;
    }

    public virtual void CrossedLastCheckpoint()
    {
        if (laps == totalLaps)
            almostFinished = true;
    }

    [RPC]
    public virtual void SetPosition(int pos)
    {
        position = pos;
    }

    [RPC]
    public virtual void DisplayMessage(string message, float duration)
    {
        messageToDisplay = message;
        // For example, a 3-second message at 10 seconds after level load stays visible until 13
        // seconds.
        messageDisplayEnd = Time.timeSinceLevelLoad + duration;
    }

    public virtual void OnGUI()
    {
        if (networkView.isMine)
        {
            if (laps <= totalLaps)
            {
                Debug.Log(totalLaps);
                if (laps >= 0)
                {
                    // Drawn first in black and offset by a small fraction of the screen, so the
                    // second label appears to have a shadow.
                    GUI.Label(new Rect(Screen.width * .227f, Screen.height * .052f, Screen.width * .5f, Screen.height * .15f), "<color=black>Pos  " + position + " / " + total + "\nLap  " + laps + " / 2</color>", positionDispStyle);
                    GUI.Label(new Rect(Screen.width * .225f, Screen.height * .05f, Screen.width * .5f, Screen.height * .15f), "Pos  " + position + " / " + total + "\nLap  " + laps + " / 2 ", positionDispStyle);
                }
            }
            else
            {
                // The alignment change is made once, through the raceEnded guard. It affects the
                // shared positionDispStyle from then on.
                if (!raceEnded)
                {
                    positionDispStyle.alignment = TextAnchor.MiddleCenter;
                    raceEnded = true;
                }
                GUI.Label(new Rect(Screen.width / 2 - 50, 20, 100, 50), "Race Complete");
                GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "\n\nYour position: " + position, positionDispStyle);
            }
            if (Time.timeSinceLevelLoad < messageDisplayEnd)
            {
                if (messageStyle == null)
                {
                    // Built lazily from positionDispStyle when the first message appears, so it
                    // copies whatever alignment that style has at that moment.
                    messageStyle = new GUIStyle(positionDispStyle);
                    messageStyle.alignment = TextAnchor.UpperCenter;
                }
                GUI.Label(new Rect(0, Screen.height * 0.775f, Screen.width, Screen.height),
                    messageToDisplay, messageStyle);
            }
        }
        // Drawn for every car, owned or not, in the slot for its position. Positions outside 1 to
        // namepos.Length are skipped.
        if (!isRaceComplete && position >= 1 && position <= namepos.Length)
            GUI.Label(new Rect(Screen.width * .05f, namepos[position - 1], Screen.width * .5f, Screen.height * .15f), playerName, nameDispStyle);
    }

    public virtual void OnPlayerDisconnected(NetworkPlayer player)
    {
        // The lower count is rebroadcast buffered, so later joiners see it too.
        total--;
        networkView.RPC("SetTotal", RPCMode.OthersBuffered, total);
    }
}
