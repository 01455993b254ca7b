/*
 * Keeps the ordered mission packs and the index of the current pack, which is saved in PlayerPrefs
 * under "CurrentPack". SetNextPack advances the index, logs analytics events only when it actually
 * advances, holds it at the last pack otherwise, and in both cases resets all Tracking values and
 * saves the index.
 */
using UnityEngine;
using System.Collections.Generic;
using GA.API;

public class MissionManager : MonoBehaviour {
    /// <summary>
    /// Logs each pack's mission texts, with the target filled into the text's format placeholder.
    /// </summary>
    public void DebugPrintMissions() {
        for (int i = 0; i < missionsPacksByOrder.Length; ++i) {
            DebugUtils.Log("#*@ Pack " + i);
            MissionPack pack = missionsPacksByOrder[i];
            foreach (Mission m in pack.Missions) {
                string text = EvlalixStringManager.sharedManager().getString(m.GetStringId());
                text = string.Format(text, m.target);
                DebugUtils.Log("#*@ " + text);
            }
        }
    }

    public MissionPack[] missionsPacksByOrder;
    private int currentPackIndex;

    void Awake()
    {
        // A missing key reads as 0, the first pack.
        currentPackIndex = PlayerPrefs.GetInt("CurrentPack");
    }

    public MissionPack GetCurrentPack()
    {
        return missionsPacksByOrder[currentPackIndex];
    }

    public bool IsNextPackAvailable()
    {
        // True while the current pack is not the last one.
        return currentPackIndex < missionsPacksByOrder.Length-1;
    }

    /// <summary>
    /// True only when the current pack has the coin-distance mission and it is still unwon; the
    /// first match decides.
    /// </summary>
    public bool IsNoCollectingCoinsMissionActive()
    {
        MissionPack pack = missionsPacksByOrder[currentPackIndex];
        foreach(Mission m in pack.Missions)
        {
            if (m.GetStringId() == EvlalixStrings.MISSIONS_DISTANCE_COINS_SINGLE)
            {
                return !m.IsWon;
            }
        }
        return false;
    }

    /// <summary>
    /// With 3 packs and index 2, the index goes to 3 and is held at 2 with no event, but Tracking
    /// is still reset.
    /// </summary>
    public void SetNextPack() {
        ++currentPackIndex;
        if (currentPackIndex >= missionsPacksByOrder.Length) {
            currentPackIndex = missionsPacksByOrder.Length - 1;
        } else {
            DebugUtils.Log("################################## mission pack " + currentPackIndex + " completed");
            Design.NewEvent("Game:MissionPackCompleted:" + currentPackIndex);

            Flurry.Instance.logEventWithParameters("MissionPackCompleted", new Dictionary<string, string>{
				{ "pack", "" + currentPackIndex } }, false);
        }
        Tracking.ResetAllValues();
        PlayerPrefs.SetInt("CurrentPack", currentPackIndex);
    }

    public int CurrentPackIndex
    {
        get { return currentPackIndex; }
    }
}
