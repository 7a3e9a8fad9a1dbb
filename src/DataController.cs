/*
 * Keeps the player's diamonds, items, lives, lucky-wheel spins and per-map progress in memory and
 * mirrors them to PlayerPrefs. Start loads each saved value or falls back to a default (3
 * diamonds, 3 of each item, 5 lives, 1 spin). It then compares the saved quit time with now to
 * refill lives and grant a daily spin. Lives regenerate one per unitTime seconds up to 5;
 * UpdateLive tracks this with Time.time, and SaveLive packs it into a single float. The methods
 * that spend or earn diamonds save first, then raise changeTxtEvent so listeners refresh.
 */
using UnityEngine;
using System;

public class DataController : MonoBehaviour
{
    public int diamond;
    public int item1;
    public int item2;
    public int item3;
    public int item4;
    public int live;
    public float liveTime;

    public static DataController main;

    /// <summary>
    /// One char per map: index i holds the stars of map i+1. The last entry is a '0' placeholder
    /// for the next unplayed map.
    /// </summary>
    public char[] mapInfo;
    /// <summary>
    /// Runs parallel to mapInfo and is read back by splitting the saved string on commas.
    /// </summary>
    public string[] highScores;
    /// <summary>
    /// The Time.time of the last UpdateLive call. It starts at 0, so the first update counts all
    /// time since startup.
    /// </summary>
    private float lastTimeUpdateLive;
    public Event changeTxtEvent;

    public int luckyWheel;
    /// <summary>
    /// Seconds needed to regain one life (1200 seconds is 20 minutes).
    /// </summary>
    public int unitTime = 1200;
    #region MonoBehavior
    private void Start()
    {
        if (main)
        {
            if (this != main)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            main = this;
        }
        if (PlayerPrefs.HasKey("diamond"))
        {
            diamond = PlayerPrefs.GetInt("diamond");
        }
        else
        {
            PlayerPrefs.SetInt("diamond", 3);
            diamond = 3;
        }
        if (PlayerPrefs.HasKey("item1"))
        {
            item1 = PlayerPrefs.GetInt("item1");
        }
        else
        {
            PlayerPrefs.SetInt("item1", 3);
            item1 = 3;
        }
        if (PlayerPrefs.HasKey("item2"))
        {
            item2 = PlayerPrefs.GetInt("item2");
        }
        else
        {
            PlayerPrefs.SetInt("item2", 3);
            item2 = 3;
        }
        if (PlayerPrefs.HasKey("item3"))
        {
            item3 = PlayerPrefs.GetInt("item3");
        }
        else
        {
            PlayerPrefs.SetInt("item3", 3);
            item3 = 3;
        }
        if (PlayerPrefs.HasKey("item4"))
        {
            item4 = PlayerPrefs.GetInt("item4");
        }
        else
        {
            PlayerPrefs.SetInt("item4", 3);
            item4 = 3;
        }
        // The saved liveTime holds the pending time plus live×unitTime (SaveLive); both are read back.
        if (PlayerPrefs.HasKey("liveTime"))
        {
            liveTime = PlayerPrefs.GetFloat("liveTime");
            // For example, a saved 3900 with unitTime 1200 gives live 3 and liveTime 300.
            live = (int)liveTime / unitTime;
            liveTime -= live * unitTime;
        }
        else
        {
            live = 5;
            liveTime = 0;
           
        }
        if (PlayerPrefs.HasKey("luckywheel"))
        {
            luckyWheel = PlayerPrefs.GetInt("luckywheel");
        }
        else
        {
            luckyWheel = 1;
        }
        if (PlayerPrefs.HasKey("lastTimeQuitGame"))
        {
            bool isNextDay = false;
            DateTime lastTimeQuitGame = DateTime.Parse(PlayerPrefs.GetString("lastTimeQuitGame"));
            // The date fields are compared in turn. A positive difference in year, else month,
            // else day, counts as a new day: lives below 5 are refilled and one spin is added.
            if (DateTime.Now.Year - lastTimeQuitGame.Year > 0)
            {

                if (live < 5)
                {
                    live = 5;
                    liveTime = 0;
                }
                isNextDay = true;
            }
            else if (DateTime.Now.Month - lastTimeQuitGame.Month > 0)
            {
                
                if (live < 5)
                {
                    live = 5;
                    liveTime = 0;
                }
                isNextDay = true;
            }
            else if (DateTime.Now.Day - lastTimeQuitGame.Day > 0)
            {
                
                if (live < 5)
                {
                    live = 5;
                    liveTime = 0;
                }
                isNextDay = true;
                // The daily analytics event is sent only from the day branch, not the year or
                // month branches.
                Analitics.SendEvent("Game_active_per_day");
            }
            else 
            {
                // On the same day, the field-by-field clock difference is added to the pending
                // time. Quitting at 10:50:30 and returning at 11:10:00 adds 3600 − 2400 − 30 =
                // 1170 seconds.
                liveTime += (DateTime.Now.Hour - lastTimeQuitGame.Hour) * 3600;
                liveTime += (DateTime.Now.Minute - lastTimeQuitGame.Minute) * 60;
                liveTime += (DateTime.Now.Second - lastTimeQuitGame.Second);
                
                // More than five units of offline time refills straight to 5. Smaller amounts stay
                // in liveTime for UpdateLive to convert.
                if (liveTime > 5 * unitTime && live < 5)
                {
                    live = 5;
                    liveTime = 0;
                }
            }
            if (isNextDay)
            {
                luckyWheel++;
            }
        }
        if (PlayerPrefs.HasKey("map"))
        {
            mapInfo = PlayerPrefs.GetString("map").ToCharArray();
            // The highscore key is read only when the map key exists. SaveMapInfo writes highscore
            // whenever it first writes map.
            highScores = PlayerPrefs.GetString("highscore").Split(',');
        }else
        {
            mapInfo = new char[1] { '0'};
            highScores = new string[1] { "0" };
        }
    }
    #endregion
    #region Action
    /// <summary>
    /// Writes only the flagged counts, using the in-memory fields as they stand.
    /// </summary>
    public void SaveSupportItem(bool s1, bool s2, bool s3, bool s4)
    {
        if (s1)
        {
            PlayerPrefs.SetInt("item1", item1);
        }
        if (s2)
        {
            PlayerPrefs.SetInt("item2", item2);
        }
        if (s3)
        {
            PlayerPrefs.SetInt("item3", item3);
        }
        if (s4)
        {
            PlayerPrefs.SetInt("item4", item4);
        }
    }

    public bool UpdateDiamond( int addNumber)
    {
        // A change that would go below zero shows the out-of-diamond popup and returns false with
        // nothing saved. For example, 3 diamonds with −5 fails.
        if ((diamond + addNumber) < 0)
        {
            PopupController.ActivePopupOutOfDiamon();
            return false;
        }
        diamond += addNumber;
        if (addNumber > 0)
        {
            PopupController.ActivePopupReceive(0, addNumber);
        }
        else {
            // A zero change also reaches this message.
            Dialog.ShowText("You have used " + (-addNumber) + " diamond");
        }
        PlayerPrefs.SetInt("diamond", diamond);
        ChangeAllText();
        return true;
        
    }
    /// <summary>
    /// Unlike UpdateDiamond, this adds without a range check or popup.
    /// </summary>
    public void LuckyWheelDiamon( int addNumber)
    {
        diamond += addNumber;
        PlayerPrefs.SetInt("diamond", diamond);
        ChangeAllText();
    }
    public void Add1LuckyWheel()
    {
        luckyWheel++;
        SaveLuckyWheel();
    }
    public void AddOneDiamond()
    {
        diamond++;
        PlayerPrefs.SetInt("diamond", diamond);
        PopupController.ActivePopupReceive(0,1);
        ChangeAllText();
    }
    public void AddTwoDiamonds()
    {
        diamond += 2;
        PlayerPrefs.SetInt("diamond", diamond);
        PopupController.ActivePopupReceive(0, 2);
        ChangeAllText();
    }
    public void AddThreeDiamonds()
    {
        diamond += 3;
        PlayerPrefs.SetInt("diamond", diamond);
        PopupController.ActivePopupReceive(0, 3);
        ChangeAllText();
    }
    public void ChangeAllText()
    {
        if (changeTxtEvent != null)
        {
            changeTxtEvent();
        }
    }
    public void UpdateLive()
    {
        // Turns the real time elapsed since the last call into lives. With live 3, liveTime 500
        // and 2000 seconds elapsed, the total is 2500, quantity is 2, live becomes 5 and liveTime
        // resets to 0.
        if (live < 5)
        {
            liveTime += Time.time - lastTimeUpdateLive;
            int quantity = (int)liveTime / unitTime;
            live = Mathf.Min(live + quantity, 5);
            if (live < 5)
            {
                // Leftover time is kept only while below the cap; reaching the cap discards it.
                liveTime -= (quantity * unitTime);
            }
            else
            {
                liveTime = 0;
            }
        }
        // Always updated, so time spent at the cap is not banked for later.
        lastTimeUpdateLive = Time.time;
    }
    public void SaveLive()
    {
        UpdateLive();
        // The quit time is saved in the current culture's text format, and Start parses it back
        // with DateTime.Parse.
        PlayerPrefs.SetString("lastTimeQuitGame", DateTime.Now.ToString());
        // Lives and pending time are packed into one float. live 2 with liveTime 300 stores 2700.
        PlayerPrefs.SetFloat("liveTime", liveTime + live* unitTime);
    }
    public bool Buy5Live()
    {
        if (UpdateDiamond(-5))
        {
            // live may go above 5 here; UpdateLive leaves counts of 5 or more untouched.
            live += 5;
            SaveLive();
            Analitics.SendEvent("Refill lives");
            return true;
        }
        return false;
    }
    public void Add1Live()
    {
        live++;
        SaveLive();
    }
    public void SaveLuckyWheel()
    {
        PlayerPrefs.SetInt("luckywheel", luckyWheel);
    }
    public void SaveMapInfo(char star, int highScore)
    {
        // serialMap is 1-based. A value equal to the array length means the newest unlocked map:
        // its stars replace the trailing placeholder and a new '0' unlocks the next map. For
        // example, "210" with serialMap 3 and star '1' becomes "2110".
        if (MapController.serialMap == mapInfo.Length)
        {
            mapInfo[mapInfo.Length - 1] = star;
            mapInfo = Handle.AddToArray(mapInfo, '0');
            string newMap = new string(mapInfo);
            PlayerPrefs.SetString("map", newMap);

            highScores[highScores.Length - 1] = highScore.ToString();
            highScores = Handle.AddToArray(highScores, "0");
            newMap = Handle.StringArrayToString(highScores);
            PlayerPrefs.SetString("highscore", newMap);
            Analitics.SendEvent("active_map_" + (MapController.serialMap + 1));
        }
        else if (MapController.serialMap < mapInfo.Length)
        {
            // Replaying an earlier map always overwrites its stars, even with fewer, but replaces
            // its high score only when the new score is higher.
            mapInfo[MapController.serialMap - 1] = star;
            string newMap = new string(mapInfo);
            PlayerPrefs.SetString("map", newMap);
            if (int.Parse(highScores[MapController.serialMap - 1]) < highScore)
            {
                highScores[MapController.serialMap - 1] = highScore.ToString();
                newMap = Handle.StringArrayToString(highScores);
                PlayerPrefs.SetString("highscore", newMap);
            }
        }
    }
    public string GetHighScore(int mapSerial)
    {
        // Maps beyond the stored list return an empty string.
        if (mapSerial - 1 < highScores.Length)
            return highScores[mapSerial - 1];
        return string.Empty;
    }
    #endregion
}
