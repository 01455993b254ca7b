/*
 * Runs one endless run: each unpaused frame it reads jump input, shifts the whole world back once
 * the camera passes a distance limit, and in the Ingame state adds the distance moved by the
 * player (or by the bondi object while riding it) to the distance, score and Tracking counters.
 * The run ends when the player leaves the screen or the displayed hp reaches zero. Areas are drawn
 * from a bag of location types: BeginNextLocation draws one and hands it to the transition, and
 * SwitchLocation makes the new type current and raises the difficulty index that sets the player's
 * speed. The stat setters only take effect in Ingame, and Reset puts every manager, the location
 * bag and the stats back to their start values.
 */
using System.Collections.Generic;
using UnityEngine;
using GA.API;
using System.Linq;

public class Gameplay : MonoBehaviour
{
    /// <summary>
    /// SetState only reacts to Ingame and Debriefing. Update does per-frame stat work only in
    /// Ingame, and OnGUI accepts taps in both Ingame and Tutorial.
    /// </summary>
    public enum State
    {
        MainMenu,
        Ingame,
        Tutorial,
        Pause,
        Debriefing
    }

    public AudioReverbFilter reverbFilter;

    /// <summary>
    /// Starts as MainMenu, the enum's zero value, until SetState changes it.
    /// </summary>
    private State state;
    private Player[] players;
    private SkeletonAnimation[] allSkeletons;

    private Player currentPlayer;
    public GameCamera gameCamera;
    private PlatformManager platformManager;
    private ObstacleManager obstacleManager;
    private DecorationManager decorationManager;
    public PowerupManager powerupManager;
    public MissionManager missionManager;
    private Transition transition;
    public Debriefing debriefing;
    public MissionsMenu missionsMenu;

    public CoinsManager coinsManager;
    public PowerupBondi bondi;

    /// <summary>
    /// Holds the location types not yet drawn in the current cycle. BeginNextLocation removes each
    /// type it draws and refills the bag when it is empty, so no type is drawn twice within one
    /// fill.
    /// </summary>
    private List<Location.Type> randomLocations = new List<Location.Type>();
    private Location.Type currentLocationType;
    /// <summary>
    /// Written by the CurrentLocationType setter. ResetLocations uses it to find the real area to
    /// hide while the current type is Transition.
    /// </summary>
    private Location.Type previousLocationType;
    /// <summary>
    /// Index into difficultSettings. It starts at 0, SwitchLocation raises it, and it is capped at
    /// the last entry.
    /// </summary>
    private int currentDifficultIndex;

    public Location.Type initialLocation;
    public Location[] locations;

    public DifficultSetting[] difficultSettings;

    public DistanceSign distanceSign;

    private bool isPaused;

    // Stats
    private float hpToShow;
    private float hp;
    private float distance;
    /// <summary>
    /// Distance before the most recent Distance write; the setter uses it to get the score delta.
    /// </summary>
    private float previousDistance;
    private float score;
    private int coinsCount;

    /// <summary>
    /// Logs how long the scene load took, using the value returned by stopping the shared timer.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        DebugUtils.Log("*********************************************************************************************");
        DebugUtils.Log("*********************************************************************************************");
        DebugUtils.Log("Game scene loaded in " + Globals.timer.Stop() + " seconds");
        DebugUtils.Log("*********************************************************************************************");
        DebugUtils.Log("*********************************************************************************************");
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;

        // References are cached once here. FindObjectsOfType skips inactive objects, so a
        // character that is inactive at this point never enters players.
        players = FindObjectsOfType(typeof(Player)) as Player[];
        allSkeletons = FindObjectsOfType(typeof(SkeletonAnimation)) as SkeletonAnimation[];
        platformManager = FindObjectOfType(typeof(PlatformManager)) as PlatformManager;
        obstacleManager = FindObjectOfType(typeof(ObstacleManager)) as ObstacleManager;
        decorationManager = FindObjectOfType(typeof(DecorationManager)) as DecorationManager;
        transition = FindObjectOfType(typeof(Transition)) as Transition;
    }

    private void Start()
    {
        // Fills the bag and shows the initial area; the area is not reset or begun here.
        ResetRandomLocationContainer();
        currentLocationType = initialLocation;
        Location l = GetLocation(currentLocationType);
        l.SetActive(true);
        // The starting area leaves the bag, so it is not picked again straight away.
        randomLocations.Remove(initialLocation);

        SetDefaultStats();

        if (Settings.musicOn) 
        {
            reverbFilter.audio.Play();
        }

        // If several players match the selected character, the last one wins. If none matches,
        // currentPlayer stays null.
        foreach (Player p in players)
        {
            if (p.character == Settings.characterSelected)
            {
                currentPlayer = p;
            }
        }
    }

    /// <summary>
    /// Activates only the selected character and deactivates the rest. When the selection has
    /// changed, the new player is reset and placed 15% of the screen width to the right of the
    /// camera, keeping its y and z: with the camera at x 100 and a width of 20, it lands at x 103.
    /// </summary>
    public void UpdateCurrentPlayer()
    {
        foreach (Player p in players)
        {
            bool isCurrentCharacter = p.character == Settings.characterSelected;
            p.gameObject.SetActive(isCurrentCharacter);

            if(isCurrentCharacter && currentPlayer != p)
            {
                currentPlayer = p;
                currentPlayer.Reset();
                currentPlayer.transform.position = new Vector3(
                    gameCamera.transform.position.x + gameCamera.GetScreenSize().width * 0.15f,
                    currentPlayer.transform.position.y,
                    currentPlayer.transform.position.z
                );
            }
        }
    }

    private void Update()
    {
        // While paused, input, world shifting and stats all stop.
        if (isPaused)
            return;

        // The keyboard mirrors touch: pressing starts a jump and releasing ends it.
        if (Input.GetKeyDown(KeyCode.Space))
            currentPlayer.Jump(false);
        else if (Input.GetKeyUp(KeyCode.Space))
            currentPlayer.StopJump();

        // Runs in every unpaused state, not only Ingame.
        CheckMaxRunDistance();

        switch (state)
        {
            case State.Ingame:
                // Hp
                float velocity = 0f;
                // velocity is a fresh local on each call. The snap below sets hpToShow exactly to
                // Hp once they are within 1, which the death check's equality test with 0 needs.
                hpToShow = Mathf.SmoothDamp(HpToShow, Hp, ref velocity, 0.15f);
                if (Mathf.Abs(hpToShow - Hp) < 1f)
                    hpToShow = Hp;

                // Distance
                float movedDistance = 0;
                // While riding the bondi, distance comes from the bondi object because the player
                // is not moving on its own.
                if(currentPlayer.GetState()!=Player.State.InBondi)
                    movedDistance = currentPlayer.GetMovedDistance() * Settings.POINTS_TO_METERS;
                else
                    movedDistance = bondi.GetMovedDistance() * Settings.POINTS_TO_METERS;

                // The Distance setter also adds score for the delta.
                Distance += movedDistance;
                Tracking.distanceSingle += movedDistance;
                Tracking.distanceGeneral += movedDistance;
                // The coin and zombie distance counters accumulate here, and their best values
                // only ever rise. Missions read the best values.
                Tracking.distanceCoinsCurrent += movedDistance;
                Tracking.distanceZombiesCurrent += movedDistance;

                if (Tracking.distanceCoinsCurrent > Tracking.distanceCoinsBest)
                    Tracking.distanceCoinsBest = Tracking.distanceCoinsCurrent;

                if (Tracking.distanceZombiesCurrent > Tracking.distanceZombiesBest)
                    Tracking.distanceZombiesBest = Tracking.distanceZombiesCurrent;

                // Die
                if (currentPlayer.ImOutOfScreen() || hpToShow == 0)
                {
                    // SetState ignores a repeat, so only the first frame of death triggers the
                    // debriefing.
                    SetState(State.Debriefing);
                }
                break;
        }
    }

    private void SetDefaultStats()
    {
        // Writes the fields directly, which bypasses the Ingame gate in the setters. 100 is the
        // same ceiling the Hp setter clamps to.
        hpToShow = hp = 100;
        previousDistance = distance = 0;
        score = 0;
        coinsCount = 0;
    }

    /// <summary>
    /// UpdateCurrentPlayer runs first so that currentPlayer is the selected character before it is
    /// reset. The speed is set after ResetLocations has put the difficulty index back to 0, so the
    /// player gets the first setting's speed.
    /// </summary>
    public void Reset()
    {
        UpdateCurrentPlayer();

        currentPlayer.Reset();
        gameCamera.Reset();
        ResetLocations();
        platformManager.Reset();
        obstacleManager.Reset();
        decorationManager.Reset();
        powerupManager.Reset();
        transition.Reset();
        coinsManager.Reset();
        bondi.Reset();
        distanceSign.Reset();

        ResetRandomLocationContainer();
        // Same removal as in Start: the starting area leaves the bag.
        randomLocations.Remove(initialLocation);

        currentPlayer.Speed = GetCurrentDifficultSetting().speed;

        SetDefaultStats();
        Tracking.ResetSingleValues();
    }

    /// <summary>
    /// Adds every type whose value is below Transition, which gives City, Cave, Woods and Island:
    /// four entries. Transition and Any never enter the bag.
    /// </summary>
    private void ResetRandomLocationContainer()
    {
        randomLocations.Clear();
        for (int i = 0; i < (int)Location.Type.Transition; ++i )
            randomLocations.Add((Location.Type)i);
    }

    private void ResetLocations()
    {
        // During a transition the area still shown is the previous one, so that one is hidden.
        Location l = GetLocation(CurrentLocationType == Location.Type.Transition ? previousLocationType : CurrentLocationType);
        l.SetActive(false);
        // Writes the fields directly so that the setter does not record the old type as previous.
        currentLocationType = previousLocationType = initialLocation;
        l = GetLocation(currentLocationType);
        l.Reset();
        l.SetActive(true);

        currentDifficultIndex = 0;
    }

    /// <summary>
    /// Once the camera's x passes Settings.DistanceToResetPosition, every moving part is shifted
    /// left by that amount and relative positions stay the same. With a limit of 1000 and the
    /// camera at 1003, the camera ends at 3. Any object that moves with the world has to be
    /// included in this list, or it would be left 1000 units away.
    /// </summary>
    private void CheckMaxRunDistance()
    {
        float maxDistance = Settings.DistanceToResetPosition;

        if (gameCamera.transform.position.x > maxDistance)
        {
            currentPlayer.Translate(-maxDistance, 0, 0);
            gameCamera.transform.Translate(-maxDistance, 0, 0);
            transition.TranslateAllPlatforms(-maxDistance, 0, 0);
            platformManager.TranslateAllPlatforms(-maxDistance, 0, 0);
            obstacleManager.TranslateAllPlatforms(-maxDistance, 0, 0);
            decorationManager.TranslateAllPlatforms(-maxDistance, 0, 0);
            powerupManager.TranslateAllPlatforms(-maxDistance, 0, 0);
            coinsManager.TranslateAllPlatforms(-maxDistance, 0, 0);
            bondi.Translate(-maxDistance, 0, 0);
            distanceSign.transform.Translate(-maxDistance, 0, 0);

            // Only active areas are shifted. Their TranslateAllPlatforms also moves their start x,
            // so the distance they have measured is unchanged.
            foreach (Location location in locations)
            {
                if (location.gameObject.activeSelf)
                {
                    location.TranslateAllPlatforms(-maxDistance, 0, 0);
                }
            }
        }
    }

    public bool isLocationActive(Location.Type locationType) 
    {
        Location l = GetLocation(locationType);
        return l.gameObject.activeSelf;
    }

    /// <summary>
    /// Activating an area also resets it and starts its distance count from the camera's current
    /// position.
    /// </summary>
    public void ActiveLocation(Location.Type locationType, bool active) 
    {
        Location l = GetLocation(locationType);
        l.SetActive(active);
        if (active)
        {
            l.Reset();
            l.Begin();
        }
    }

    private void ActiveActualLocation()
    {
        Location l = GetLocation(CurrentLocationType);
        l.SetActive(true);
        l.Reset();
        l.Begin();
    }

    /// <summary>
    /// The setter records the old type as previous. The difficulty index rises by one up to the
    /// last entry, so with 3 settings an index of 2 stays 2.
    /// </summary>
    public void SwitchLocation(Location.Type fromLocation, Location.Type toLocation)
    {
        CurrentLocationType = toLocation;
        ActiveActualLocation();

        currentDifficultIndex = Mathf.Min(currentDifficultIndex + 1, difficultSettings.Length - 1);
        currentPlayer.Speed = GetCurrentDifficultSetting().speed;
    }

    /// <summary>
    /// Location.Update reads the distance of this setting, and the player's speed comes from its
    /// speed.
    /// </summary>
    public DifficultSetting GetCurrentDifficultSetting()
    {
        return difficultSettings[currentDifficultIndex];
    }

    /// <summary>
    /// Only one transition can run at a time. Random.Range with ints excludes the upper bound, so a
    /// bag of {Cave, Island} yields index 0 or 1. The drawn type is removed so it is not drawn
    /// again before a refill.
    /// </summary>
    public void BeginNextLocation()
    {
        if (!transition.IsActive)
        {
            platformManager.SetTransitionSector();

            if (randomLocations.Count == 0)
                ResetRandomLocationContainer();

            int index = UnityEngine.Random.Range(0, randomLocations.Count);
            Location.Type nextLocationType = randomLocations[index];
            randomLocations.Remove(nextLocationType);

            transition.Begin(currentLocationType, nextLocationType);
        }
        else
        {
            DebugUtils.Log("Trying to begin new location bug transition is already active");
        }
    }

    /// <summary>
    /// Transition maps to the transition object. Other types are found by a linear search in which
    /// the first match wins, and null is returned if no area has the type.
    /// </summary>
    public Location GetLocation(Location.Type locationType)
    {
        if(locationType == Location.Type.Transition)
        {
            return transition;
        }

        foreach (Location l in locations)
        {
            if (l.type == locationType)
            {
                return l;
            }
        }

        return null;
    }

    public Location GetCurrentLocation()
    {
        return GetLocation(CurrentLocationType);
    }

    void OnGUI()
    {
        if ((GetState() != State.Ingame && GetState() != State.Tutorial) || isPaused)
            return;

        Event e = Event.current;
        // Only the left mouse button or a primary touch counts.
        if (e.button == 0 && e.isMouse)
        {
            switch (e.type)
            {
                case EventType.mouseDown:
                    // GUI coordinates start at the top left, so this is the top-left corner at 20%
                    // by 20%. On a 1000×600 screen, a tap at (150, 100) is inside it and does not
                    // jump. A release always ends the jump, even inside that corner.
                    bool isPausePushed = e.mousePosition.x < Screen.width * 0.2f && e.mousePosition.y < Screen.height * 0.2f;
                    if(!isPausePushed)
                        currentPlayer.Jump(false);
                    break;
                case EventType.mouseDrag:
                    break;
                case EventType.mouseUp:
                    currentPlayer.StopJump();
                    break;
            }
        }
    }

    public CoinsPattern TriggerCoinPattern()
    {
        // While the coin-distance mission is still unwon, avoidable coin patterns are spawned
        // instead of regular ones.
        if (missionManager.IsNoCollectingCoinsMissionActive())
            return coinsManager.StartRandomAvoidableCoinPattern();
        else
            return coinsManager.StartRandomCoinPattern();
    }

    public void SetState(State newState)
    {
        //This check because first we try enable debriefing when death and then go to menu will call the debriefing again.
        if (state == newState)
            return;

        // Ingame turns the reverb off and restarts the current area's distance origin. Debriefing
        // turns it on, saves the general Tracking values, and shows the missions menu if any
        // mission is newly won, otherwise the debriefing. Other states are only stored.
        state = newState;
        switch (state)
        {
            case State.Ingame:
                reverbFilter.enabled = false;
                GetCurrentLocation().Begin();
                break;
            case State.Debriefing:
                reverbFilter.enabled = true;
                Tracking.SaveGeneralValues();
                if (missionsMenu.IsSomeMissionWonNew())
                {
                    missionsMenu.Show(this.gameObject, true, false);
                }
                else 
                {
                    debriefing.Show();
                }                
                break;
        }
    }

    public State GetState()
    {
        return state;
    }

    private bool isStatAvailable()
    {
        return GetState() == State.Ingame;
    }

    /// <summary>
    /// Only skeletons cached in Awake are affected.
    /// </summary>
    private void SetSkeletonsTimeScale(float timeScale)
    {
        foreach (SkeletonAnimation anim in allSkeletons)
        {
            anim.timeScale = timeScale;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // Properties
    //////////////////////////////////////////////////////////////////////////

    public Location.Type CurrentLocationType
    {
        get { return currentLocationType; }
        set 
        {
            // The old type is recorded as previous before the new one is stored.
            previousLocationType = currentLocationType;
            currentLocationType = value; 
        }
    }

    public Location.Type PreviousLocation 
    {
        get { return previousLocationType; }
    }

    public float HpToShow
    {
        get { return hpToShow; }
    }

    public float Hp
    {
        get { return hp; }
        set
        {
            if (!isStatAvailable())
                return;
            // Values are clamped to 0 to 100: 130 becomes 100 and -5 becomes 0.
            hp = Mathf.Clamp(value, 0, 100);
        }
    }

    public float Distance
    {
        get { return distance; }
        set
        {
            if (!isStatAvailable())
                return;
            
            previousDistance = distance;
            distance = value;
            float deltaDistance = distance - previousDistance;

            bool isScoreMultiplierUsed = currentPlayer.PowerupActive && currentPlayer.PowerupActive.type == Powerup.Type.ScoreMultiplier;
            // Score grows with the distance delta. Going from 10 to 12.5 with scoreMultiplier 4
            // and the ScoreMultiplier powerup active adds 2.5 × 4 × 2 = 20.
            score += deltaDistance * Settings.scoreMultiplier * (isScoreMultiplierUsed ? 2 : 1);
        }
    }

    public float Score
    {
        get { return score; }
        set
        {
            if (!isStatAvailable())
                return;
            score = value;
        }
    }

    public int CoinsCount
    {
        get { return coinsCount; }
        set
        {
            if (!isStatAvailable())
                return;
            coinsCount = value;
        }
    }

    public bool IsPaused
    {
        get { return isPaused; }
        set 
        { 
            isPaused = value;
            // A time scale of 0 freezes the skeleton animations. Update, OnGUI and ObstacleManager
            // check the flag themselves.
            SetSkeletonsTimeScale(isPaused ? 0 : 1);
        }
    }

    public Player CurrentPlayer
    {
        get { return currentPlayer; }
    }
}
