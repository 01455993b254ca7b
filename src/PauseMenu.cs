/*
 * Pause popup during play, with music and sound toggles, the current missions, and buttons to
 * restart or return home. Closing unpauses Gameplay. Reset and GoHome close the popup first and
 * run their action animTime later, once the closing animation is done.
 */
using UnityEngine;

public class PauseMenu : PopUpMenu
{
    public tk2dUIToggleButton musicButton;
    public tk2dUIToggleButton soundButton;
    public AudioClip soundActivated;
    public MissionContainer[] missionContainers;
    public GameObject moreMissions;

    private Gameplay gameplay;
    private MainMenu mainMenu;
    private HUD hud;
    private MissionManager missionManager;
    private tk2dUISoundItem[] soundItems;

    protected override void Awake() {
        base.Awake();
        gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
        mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
        hud = FindObjectOfType(typeof(HUD)) as HUD;
        missionManager = FindObjectOfType(typeof(MissionManager)) as MissionManager;
        soundItems = FindObjectsOfType(typeof(tk2dUISoundItem)) as tk2dUISoundItem[];
    }


    protected override void ApplyGoBack()
    {
        base.ApplyGoBack();
        // Play resumes when the popup finishes closing.
        gameplay.IsPaused = false;
    }


    public override void UpdateInfo() {
        base.UpdateInfo();
        musicButton.IsOn = Settings.musicOn;
        soundButton.IsOn = Settings.soundOn;

        MissionPack currentPack = missionManager.GetCurrentPack();
        int i = 0;
        foreach (MissionContainer mc in missionContainers)
        {
            // The pack needs at least as many missions as there are containers.
            mc.SetMission(currentPack.Missions[i]);
            i++;
        }
    }


    public override void Show(GameObject parentMenu, bool animMiddleCenter, bool cameraRegister)
    {
        base.Show(parentMenu, animMiddleCenter, cameraRegister);

        bool allMissionsWon = IsAllMissionsWon() && !missionManager.IsNextPackAvailable();
        // The more-missions panel shows only when the pack is all won and no pack follows;
        // otherwise the mission list shows.
        moreMissions.SetActive(allMissionsWon);
        foreach (MissionContainer mc in missionContainers) {
            mc.gameObject.SetActive(!allMissionsWon);
        }
    }


    private void Reset()
    {
        GoBack();
        Invoke("ApplyReset", animTime);
    }


    private void GoHome()
    {
        GoBack();
        Invoke("ApplyOpenHome", animTime);
    }


    /// <summary>
    /// Puts the game back into play from a fresh reset and shows the power-up buttons again.
    /// </summary>
    private void ApplyReset()
    {
        gameObject.SetActive(false);
        gameplay.IsPaused = false;
        gameplay.SetState(Gameplay.State.Ingame);
        gameplay.Reset();
        hud.ShowPowerupsButtons();
    }


    private void ApplyOpenHome()
    {
        gameObject.SetActive(false);
        gameplay.IsPaused = false;
        // MainMenu.Show resets the game and sets the MainMenu state.
        mainMenu.Show();
    }


    private void ToogleMusic() {
        Settings.musicOn = !Settings.musicOn;
        Settings.Save();

        if (Settings.musicOn) {
            gameplay.reverbFilter.audio.Play();
        } else {
            gameplay.reverbFilter.audio.Pause();
        }

        UpdateInfo();
    }


    private void ToogleSound()
    {
        Settings.soundOn = !Settings.soundOn;
        Settings.Save();

        foreach (tk2dUISoundItem soundItem in soundItems) {
            soundItem.enabled = Settings.soundOn;
        }
        SoundUtils.Play(soundActivated);
        UpdateInfo();
    }


    private void OpenFacebook() {
        Application.OpenURL("https://social.example/gamepage");
    }


    /// <summary>
    /// Same rule as MissionsMenu.IsAllMissionsWon: true only when every mission is won, and also
    /// true for an empty pack.
    /// </summary>
    private bool IsAllMissionsWon()
    {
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
}
