/*
 * Shows the current mission pack in a popup. Once every mission in the pack is won, it raises the
 * score multiplier and swaps in the next pack with a slide animation. After the opening animation,
 * ShowDidFinished checks the pack; TriggerNextMissionPack slides the containers off to the right;
 * SetNextMissionPack advances the pack 1.5 newPackTime later and slides them in from the left; and
 * the last tween's callback clears isNextMissionAnimating. GoBack is ignored while that flag is
 * set, and closing over gameplay leads on to the debriefing.
 */
using UnityEngine;

public class MissionsMenu : PopUpMenu
{
    private MissionManager missionManager;
    private tk2dUIProgressBar multiplyBar;
    private Debriefing debriefing;

    public tk2dTextMesh multiplyText;
    public tk2dSpriteAnimator multiplyContainer;
    public AudioClip soundPackWin;
    public MissionContainer[] missionContainers;
    public tk2dUIItem buttonForward;
    public tk2dUIItem buttonBack;
    public Gameplay gameplay;
    public GameObject missionsCompleted;
    public GameObject multiplicatorInfo;

    /// <summary>
    /// Blocks closing from the start of a pack change until the last container settles.
    /// </summary>
    private bool isNextMissionAnimating;
    private float newPackTime = 1f;

    protected override void Awake() {
        base.Awake();
        multiplyBar = GetComponentInChildren<tk2dUIProgressBar>();
        missionManager = FindObjectOfType(typeof(MissionManager)) as MissionManager;
        debriefing = FindObjectOfType(typeof(Debriefing)) as Debriefing;
    }


    private void TriggerNextMissionPack()
    {
        // The multiplier becomes the pack index plus 2 and is never lowered here: finishing pack 0
        // sets it to 2, which UpdateMultiplyInfo shows as x3.
        if (Settings.scoreMultiplier < missionManager.CurrentPackIndex + 2)
        {
            Settings.scoreMultiplier = missionManager.CurrentPackIndex + 2;
            Settings.Save();
            multiplyContainer.Play("trigger");
            UpdateMultiplyInfo();
        }

        if (missionManager.IsNextPackAvailable())
        {
            isNextMissionAnimating = true;

            int i = 0;
            foreach (MissionContainer mc in missionContainers) {
                // Each container starts 0.2 s after the one before it, so the third leaves 0.4 s
                // after the first.
                float delay = i * 0.2f;
                iTween.MoveAdd(mc.gameObject, iTween.Hash(
                    "amount", new Vector3(screenSize.width, 0, 0),
                    "time", newPackTime,
                    "easetype", "easeInBack",
                    "delay", delay
                ));
                i++;
            }

            // With newPackTime at 1 s, the pack swaps 1.5 s after the slide-out starts.
            Invoke("SetNextMissionPack", newPackTime * 1.5f);
            SoundUtils.Play(soundPackWin);
        }
    }


    private void SetNextMissionPack()
    {
        missionManager.SetNextPack();
        UpdateInfo();

        int i = 0;
        foreach (MissionContainer mc in missionContainers) {
            // Each container is first placed one screen width to the left of its slot, so it
            // slides in from the opposite side.
            mc.transform.position = mc.OriginalPosition - new Vector3(screenSize.width, 0, 0);
            float delay = i * 0.2f;
            // Only the last container, which has the longest delay, carries the callback that
            // clears the animation flag.
            if (i == missionContainers.Length - 1) {
                iTween.MoveTo(mc.gameObject, iTween.Hash(
                    "position", mc.OriginalPosition,
                    "time", newPackTime,
                    "easetype", "easeOutBack",
                    "delay", delay,
                    "oncomplete", "TurnOffMissionAnimationFlag",
                    "oncompletetarget", gameObject
                ));
            } else {
                iTween.MoveTo(mc.gameObject, iTween.Hash(
                    "position", mc.OriginalPosition,
                    "time", newPackTime,
                    "easetype", "easeOutBack",
                    "delay", delay
                ));        
            }
            i++;
        }
    }


    private void TurnOffMissionAnimationFlag()
    {
        isNextMissionAnimating = false;
    }


    public bool IsAllMissionsWon()
    {
        // Returns true for a pack with no missions.
        MissionPack currentPack = missionManager.GetCurrentPack();
        bool won = true;

        foreach (Mission mission in currentPack.Missions)
        {
            if (!mission.IsWon)
            {
                won = false;
            }
        }

        return won;
    }


    /// <summary>
    /// Refreshes each mission's value and clears IsWonNew as it reads it, so each win is reported
    /// once: a second call returns false until another mission is newly won.
    /// </summary>
    public bool IsSomeMissionWonNew() {
        MissionPack currentPack = missionManager.GetCurrentPack();
        bool won = false;

        foreach (Mission mission in currentPack.Missions) {
            mission.UpdateValue();
            if (mission.IsWonNew) {
                mission.IsWonNew = false;
                won = true;
            }
        }

        return won;
    }


    public override void Show(GameObject parentMenu, bool animMiddleCenter, bool cameraRegister)
    {
        base.Show(parentMenu, animMiddleCenter, cameraRegister);

        // Back is offered when the popup is opened from the main menu, and Forward when it is
        // opened anywhere else.
        buttonBack.gameObject.SetActive(gameplay.GetState() == Gameplay.State.MainMenu);
        buttonForward.gameObject.SetActive(gameplay.GetState() != Gameplay.State.MainMenu);

        // The completed panel replaces the mission list only when the pack is all won and no pack
        // follows.
        bool allMissionsWon = IsAllMissionsWon() && !missionManager.IsNextPackAvailable();
        missionsCompleted.SetActive(allMissionsWon);
        multiplicatorInfo.SetActive(!allMissionsWon);

        foreach (MissionContainer mc in missionContainers) {
            mc.gameObject.SetActive(!allMissionsWon);
        }
    }


    protected override void ShowDidFinished()
    {
        base.ShowDidFinished();

        // Checked after the opening animation, so the player sees the finished pack before it
        // changes.
        if (IsAllMissionsWon())
        {
            TriggerNextMissionPack();
        }
    }


    protected override void GoBack() {
        if (!isNextMissionAnimating) {
            base.GoBack();
        }
    }


    protected override void ApplyGoBack()
    {
        base.ApplyGoBack();

        // When the parent is the gameplay object, closing continues to the debriefing.
        if (parent.GetComponent<Gameplay>())
        {
            debriefing.Show();
        }
    }


    public override void UpdateInfo()
    {
        base.UpdateInfo();
        MissionPack currentPack = missionManager.GetCurrentPack();

        UpdateMultiplyInfo();

        int i = 0;
        foreach (MissionContainer mc in missionContainers)
        {
            // Missions are taken by container index, so the pack needs at least as many missions
            // as there are containers.
            mc.SetMission(currentPack.Missions[i]);
            i++;
        }
    }


    private void OpenFacebook() {
        Application.OpenURL("https://social.example/gamepage");
    }


    private void UpdateMultiplyInfo() {
        MissionPack currentPack = missionManager.GetCurrentPack();
        // The bar shows the fraction of the pack that is done: 2 of 3 missions gives about 0.67.
        multiplyBar.Value = (float)currentPack.GetMissionCompleteCount() / currentPack.GetMissionCount();
        multiplyText.text = "x" + (Settings.scoreMultiplier + 1);
        multiplyText.Commit();
    }
}
