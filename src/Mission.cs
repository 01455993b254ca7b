/*
 * Tracks one mission's progress, saved in PlayerPrefs under the object's name for the value and
 * name plus "w" for the won flag, both read in Awake. UpdateValue copies the Tracking counter
 * picked by the StringManagerComponent's string id, saves it, and reports whether the target has
 * just been reached. Win forces completion. The CurrentValue setter caps every value at target,
 * and isWonNew flags a win until other code clears it.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
    public enum Type
    {
        SingleGame,
        General
    }

    /// <summary>
    /// CurrentValue never exceeds this, and reaching it marks the mission won.
    /// </summary>
    public int target;
    public Mission.Type type;

    private int currentValue;

    private bool isWon;
    /// <summary>
    /// Set true whenever a save meets the target. It is not stored in PlayerPrefs, and only the
    /// IsWonNew setter clears it.
    /// </summary>
    private bool isWonNew;

    private StringManagerComponent stringComponent;

    void Awake()
    {
        // A missing key reads as 0. Missions whose objects share a name share stored progress.
        currentValue =  PlayerPrefs.GetInt(name);
        isWon = PlayerPrefs.GetInt(name+"w")==1;
        stringComponent = this.GetComponent<StringManagerComponent>();
        DebugUtils.Assert(stringComponent, "Mission: StringId is no set");
    }


    void Start()
    {
    }

    /// <summary>
    /// A mission that is already won pins its value to target and returns false. So true comes back
    /// only from the call that first reaches the target.
    /// </summary>
    public bool UpdateValue()
    {
        if (IsWon)
        {
            CurrentValue = target;
            return false;
        }
        else 
        {
            // The string id picks the counter, and ids not listed leave the value unchanged. Float
            // distances are truncated, so 123.9 becomes 123, and the coin and zombie distance
            // missions read the best values, not the current ones.
            switch (stringComponent.GetStringId())
            {
                case EvlalixStrings.MISSIONS_COINS_SINGLE:
                    CurrentValue = Tracking.coinsSingle;
                break;
                case EvlalixStrings.MISSIONS_JUMP_SINGLE:
                    CurrentValue = Tracking.jumpsSingle;
                break;
                case EvlalixStrings.MISSIONS_JUMP_GENERAL:
                    CurrentValue = Tracking.jumpsGeneral;
                break;
                case EvlalixStrings.MISSIONS_DISTANCE_SINGLE:
                    CurrentValue = (int) Tracking.distanceSingle;
                break;
                case EvlalixStrings.MISSIONS_KILL_SINGLE:
                    CurrentValue = Tracking.killsSingle;
                break;
                case EvlalixStrings.MISSIONS_JUMP_OBSTACLE_SINGLE:
                    CurrentValue = Tracking.obstaclesSingle;
                break;
                case EvlalixStrings.MISSIONS_BUY_POWERUP:
                    CurrentValue = Tracking.powerupsPurchased;
                break;
                case EvlalixStrings.MISSIONS_USE_POWERUP:
                    CurrentValue = Tracking.powerupsUsed;
                break;
                case EvlalixStrings.MISSIONS_DISTANCE_COINS_SINGLE:
                    CurrentValue = (int) Tracking.distanceCoinsBest;
                break;
                case EvlalixStrings.MISSIONS_DISTANCE_ZOMBIES_SINGLE:
                    CurrentValue = (int) Tracking.distanceZombiesBest;
                break;
                case EvlalixStrings.MISSIONS_COINS_GENERAL:
                    CurrentValue = Tracking.coinsGeneral;
                break;
                case EvlalixStrings.MISSIONS_KILL_GENERAL:
                    CurrentValue = Tracking.killsGeneral;
                break;
                case EvlalixStrings.MISSIONS_JUMP_OBSTACLE_GENERAL:
                    CurrentValue = Tracking.obstaclesGeneral;
                break;
                case EvlalixStrings.MISSIONS_GRAB_POWERUPS_SINGLE:
                    CurrentValue = Tracking.powerupsGrabbedSingle;
                break;
                case EvlalixStrings.MISSIONS_ZOMBIES_SINGLE:
                    CurrentValue = Tracking.zombiesSingle;
                break;
                case EvlalixStrings.MISSIONS_IMPACT:
                    CurrentValue = Tracking.hitEnemiesSingle;
                break;
                case EvlalixStrings.MISSIONS_AVOID_ENEMIES:
                    CurrentValue = Tracking.avoidEnemiesSingle;
                break;
                case EvlalixStrings.MISSIONS_AVOID_CITIZEN:
                    CurrentValue = Tracking.avoidZombiesSingle;
                break;
                case EvlalixStrings.MISSIONS_TUNNEL_SINGLE:
                    CurrentValue = Tracking.tunnelPassedSingle;
                break;
                case EvlalixStrings.MISSIONS_JUMP_CAR_SINGLE:
                    CurrentValue = Tracking.carsSingle;
                break;
                case EvlalixStrings.MISSIONS_KILL_GELLY_MONSTER:
                    CurrentValue = Tracking.killEnemiesJellySingle;
                break;
                case EvlalixStrings.MISSIONS_KILL_PLANT_MONSTER:
                    CurrentValue = Tracking.killEnemiesPlantSingle;
                break;
                case EvlalixStrings.MISSIONS_KILL_SCOPRION_MONSTER:
                    CurrentValue = Tracking.killEnemiesSpyBotSingle;
                break;
                case EvlalixStrings.MISSIONS_KILL_WORM_MONSTER:
                    CurrentValue = Tracking.killEnemiesWormSingle;
                break;
                case EvlalixStrings.MISSIONS_CATCH_PU_INVENCIBLE:
                    CurrentValue = Tracking.grabInvincibleSingle;
                break;
                case EvlalixStrings.MISSIONS_CATCH_PU_MAGNET:
                    CurrentValue = Tracking.grabMagnetSingle;
                break;
                case EvlalixStrings.MISSIONS_CATCH_PU_PINK:
                    CurrentValue = Tracking.grabLifeSingle;
                break;
                case EvlalixStrings.MISSIONS_CATCH_PU_SCORE:
                    CurrentValue = Tracking.grabScoreMultiplierSingle;
                break;
                case EvlalixStrings.MISSIONS_FALL_HOLE:
                    CurrentValue = Tracking.dieFallGeneral;
                break;
                case EvlalixStrings.MISSIONS_TRAP:
                    CurrentValue = Tracking.dieStuckGeneral;
                break;
                case EvlalixStrings.MISSIONS_OUT_ENERGY:
                    CurrentValue = Tracking.dieLifeGeneral;
                break;
            }
            SaveValue();
            if (CurrentValue >= target)
            {
                
                return true;
            }
            return false;
        }
    }

    public EvlalixStrings GetStringId()
    {
        return stringComponent.GetStringId();
    }

    public void Win()
    {
        CurrentValue = target;
        SaveValue();
    }

    private void SaveValue()
    {
        PlayerPrefs.SetInt(name, currentValue);
        // With a target of 50 and a counter of 60, the value is capped to 50, which is saved along
        // with the won flag.
        if (CurrentValue >= target)
        {
            isWonNew = isWon = true;
            PlayerPrefs.SetInt(name+"w", 1);
        }
    }

    public int CurrentValue
    {
        get { return currentValue; }
        set
        {
            currentValue = Mathf.Min(value, target);
        }
    }

    public bool IsWon
    {
        get { return isWon; }
    }

    public bool IsWonNew {
        get { return isWonNew; }
        set { isWonNew = value;  }
    }
}
