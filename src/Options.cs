/*
 * Options popup for the music, sound, tutorial and language settings, saved through Settings or
 * PlayerPrefs, plus sign-in and sign-out through GPGS. Each toggle flips its value, applies it and
 * calls UpdateInfo to redraw the buttons. signOutTimer blocks a sign-out tap for 4 s after a
 * successful sign-in, and reopening the popup clears it.
 */
using UnityEngine;

public class Options : PopUpMenu
{
    private Gameplay gameplay;
    private About about;
    private float signOutTimer;

    public tk2dUIToggleButton musicButton;
    public tk2dUIToggleButton soundButton;
    public tk2dUIToggleButton tutorialButton;
    public tk2dUIItem gPlusButton;
    public tk2dUIItem aboutButton;
    public tk2dTextMesh gPlusLabel;
    public AudioClip soundActivated;
    public tk2dSprite[] languages;
    private tk2dUISoundItem[] soundItems;

    protected override void Awake() {
        base.Awake();
        gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
        about = FindObjectOfType(typeof(About)) as About;
        // Collected once in Awake; sound items created later are not reached by the sound toggle.
        soundItems = FindObjectsOfType(typeof(tk2dUISoundItem)) as tk2dUISoundItem[];
    }


    protected override void Start()
    {
        base.Start();

        foreach (tk2dUISoundItem soundItem in soundItems) {
            soundItem.enabled = Settings.soundOn;
        }

        // Sign-in results arrive in GPlusLoginDelegate, and a stored flag of 1 signs in again at
        // start.
        GPGS.Instance.loginDelegate = GPlusLoginDelegate;

        if (PlayerPrefs.GetInt("GPlusLogged") == 1)
        {
            GPGS.Instance.Authenticate();
        }
	}


    private void OpenFanPage()
    {
    }


    private void OpenAbout()
    {
        about.Show(gameObject, false, true);
    }


    private void ChangeLanguage()
    {
        // Moves to the next language and stores it, and MainMenu.Start applies the stored language
        // at launch.
        EvlalixStringManager.sharedManager().SetNextLanguage();
        Settings.language = EvlalixStringManager.sharedManager().CurrentLanguage;
        Settings.Save();
        UpdateInfo();
    }


    private void ToogleMusic()
    {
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


    private void ToogleTutorial()
    {
        // A value of 0 means the tutorial plays on the next game start; this turns 0 into 1 and
        // any other value into 0. MainMenu.StartGame reads the same key.
        bool active = PlayerPrefs.GetInt("isTutorialShowed") == 0;
        PlayerPrefs.SetInt("isTutorialShowed", active ? 1 : 0);
        UpdateInfo();
    }


    private void ResetStrings()
    {
    }


    public override void UpdateInfo()
    {
        base.UpdateInfo();

        musicButton.IsOn = Settings.musicOn;
        soundButton.IsOn = Settings.soundOn;
        bool showTutorial = PlayerPrefs.GetInt("isTutorialShowed") == 0;
        tutorialButton.IsOn = showTutorial;

        int i = 0;
        foreach (tk2dSprite languageSprite in languages)
        {
            // Shows only the sprite whose index equals the language's enum value.
            bool active = i == (int)Settings.language;
            languageSprite.gameObject.SetActive(active);
            i++;
        }

        // The label offers sign-out while authenticated and sign-in otherwise.
        EvlalixStrings evlalixLoginText = GPGS.Instance.IsUserAuthenticated() ? EvlalixStrings.MENU_SIGN_OUT : EvlalixStrings.MENU_SIGN_IN;
        string loginText = EvlalixStringManager.sharedManager().getString(evlalixLoginText);
        gPlusLabel.text = loginText;
        gPlusLabel.Commit();
    }


    protected override void ShowDidFinished()
    {
        base.ShowDidFinished();
        signOutTimer = 0;
    }


    protected override void Update()
    {
        base.Update();
        if (signOutTimer > 0)
            signOutTimer -= Time.deltaTime;
    }


    private void GPlusLoginDelegate(bool success)
    {
        UpdateInfo();
        // The outcome is stored so Start can sign in again on the next launch.
        PlayerPrefs.SetInt("GPlusLogged", success ? 1 : 0);
        PlayerPrefs.Save();

        if (success)
        {
            signOutTimer = 4;
        }
    }


    private void LoginToGPlus()
    {
        if (GPGS.Instance.IsUserAuthenticated())
        {           
            // Sign-out is skipped while the post-login timer runs, so a tap that lands just after
            // sign-in does not undo it.
            if (signOutTimer <= 0)
            {
                GPGS.Instance.SignOut();
            }
        } else {
            GPGS.Instance.Authenticate();
        }
    }
}
