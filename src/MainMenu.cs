/*
 * Runs the title screen. It finds the scene's other menus and gameplay objects, collapses the
 * character picker onto the spinning sprite, and refreshes the score, selected-character and
 * language visuals from Settings. Starting a game slides the AnimatedItems off screen, waits
 * animTime, then hands control to Gameplay in the Ingame or Tutorial state; Show does the reverse
 * by resetting Gameplay and sliding the items back. When the picker is open, StartGame first
 * collapses it and lets the tween's completion callback finish the start, with isCharacterExpanded
 * and isWaitingToHide carrying that state between the calls.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    private Gameplay gameplay;
    private HUD hud;
    private Store store;
    private Options options;
    private MissionsMenu missionsMenu;
    private Tutorial tutorial;
    private Alert alert;
    private CharacterIcon[] characterIcons;
    private CharacterButton[] characterButtons;
    private AnimatedItem[] animatedItems;
    private SpinSprite spinSprite;
    /// <summary>
    /// True while the character buttons are spread out; ExpandCharacters flips it on each call.
    /// </summary>
    private bool isCharacterExpanded;
    /// <summary>
    /// Set by StartGame when it must wait for the collapse tween; OnCompleteExpandCharacters clears
    /// it and starts the game.
    /// </summary>
    private bool isWaitingToHide;
    public tk2dTextMesh bestScoreLabel;
    public tk2dUIItem leaderboardButton;
    public tk2dSprite[] playSprites;
    public tk2dUIItem appStoreButton;
    public tk2dUIItem googlePlayButton;
    public AudioClip soundOK;

    /// <summary>
    /// Seconds for the slide in and slide out tweens; the Invoke calls wait this long so the menu
    /// is turned off only after the slide ends.
    /// </summary>
    private const float animTime = 0.5f;

    private Rect screenSize;


    void Awake()
    {
        gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
        hud = FindObjectOfType(typeof(HUD)) as HUD;
        store = FindObjectOfType(typeof(Store)) as Store;
        options = FindObjectOfType(typeof(Options)) as Options;
        missionsMenu = FindObjectOfType(typeof(MissionsMenu)) as MissionsMenu;
        tutorial = FindObjectOfType(typeof(Tutorial)) as Tutorial;
        alert = FindObjectOfType(typeof(Alert)) as Alert;

        characterIcons = GetComponentsInChildren<CharacterIcon>();
        characterButtons = GetComponentsInChildren<CharacterButton>();
        spinSprite = GetComponentInChildren<SpinSprite>();
        animatedItems = GetComponentsInChildren<AnimatedItem>();

        // The screen extents give the slide distances used by Hide.
        screenSize = GetComponent<tk2dCamera>().ScreenExtents;

        // Settings must be loaded here, before Start reads Settings.language and UpdateInfo reads
        // the score and the selection.
        Settings.Load();
        Tracking.LoadGeneralValues();

        // Both store buttons start hidden; nothing turns them back on.
        appStoreButton.gameObject.SetActive(false);
        googlePlayButton.gameObject.SetActive(false);
    }


    void Start()
    {
        EvlalixStringManager.sharedManager().SetLanguage(Settings.language);

        // Each button stores its laid-out position as OriginalPosition and is then stacked on the
        // spin sprite with its own z kept, so the picker starts collapsed and ExpandCharacters can
        // move it back out.
        foreach (CharacterButton cb in characterButtons)
        {
            Vector3 pos = spinSprite.transform.position;
            pos.z = cb.transform.position.z;
            cb.OriginalPosition = cb.transform.position;
            cb.transform.position = pos;

            // Show tweens animated items to their OriginalPosition, so pointing it at the spin
            // sprite makes a returning menu bring the buttons back collapsed rather than spread
            // out.
            AnimatedItem anim = cb.GetComponent<AnimatedItem>();
            if (anim)
            {
                anim.OriginalPosition = spinSprite.transform.position;
            }
        }

        foreach (CharacterIcon ci in characterIcons)
        {
            Vector3 pos = spinSprite.transform.position;
            pos.z = ci.transform.position.z;
            ci.transform.position = pos;

            AnimatedItem anim = ci.GetComponent<AnimatedItem>();
            if (anim)
            {
                // The icons collapse the same way, each keeping its own z for the spot that Show
                // and SelectedCharacter return it to.
                anim.OriginalPosition = new Vector3(spinSprite.transform.position.x, spinSprite.transform.position.y, ci.transform.position.z);
            }
        }

        UpdateInfo();
    }


    public void UpdateInfo()
    {
        gameplay.UpdateCurrentPlayer();
        bestScoreLabel.text = Settings.bestScore.ToString();
        bestScoreLabel.Commit();

        foreach (CharacterIcon ci in characterIcons)
        {
            // Only the icon of the selected character stays active.
            bool active = ci.character == Settings.characterSelected;
            ci.gameObject.SetActive(active);
        }

        foreach (CharacterButton cb in characterButtons)
        {
            bool locked = Settings.IsCharacterLocked(cb.character);
            cb.SetLock(locked);
        }


        // playSprites is indexed by the integer value of the language enum: with a value of 2 only
        // the third sprite shows, and a value past the array's end shows none.
        int i = 0;
        foreach (tk2dSprite playSprite in playSprites)
        {
            int currentLanguage = (int)EvlalixStringManager.sharedManager().CurrentLanguage;
            playSprite.gameObject.SetActive(currentLanguage == i);
            i++;
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The exit prompt opens only when no alert, store, missions or options popup is up, so
            // Escape inside those popups is left to them.
            if (!alert.gameObject.activeSelf && !store.gameObject.activeSelf && !missionsMenu.gameObject.activeSelf && !options.gameObject.activeSelf)
            {
                alert.Show(gameObject, EvlalixStrings.MENU_EXIT_TITLE, EvlalixStrings.MENU_EXIT_GAME, true);
                // Assigned after Show, so QuitDelegate is the handler in place when the alert
                // closes.
                alert.dismissDelegate = QuitDelegate;
                SoundUtils.Play(soundOK);
            }
        }

    }


    private void QuitDelegate(bool ok)
    {
        if (ok)
        {
            Application.Quit();
        }
    }


    void StartGame()
    {
        // The picker is collapsed first, and the rest of the start runs in
        // OnCompleteExpandCharacters when the 0.25 s tween ends.
        if (isCharacterExpanded)
        {
            ExpandCharacters();
            isWaitingToHide = true;
        }
        else
        {
            Hide();
            // The key reads 0 both when it was never set and when Options switched the tutorial
            // back on; it is set to 1 before the tutorial begins so the tutorial plays once.
            if (PlayerPrefs.GetInt("isTutorialShowed") == 0)
            {
                PlayerPrefs.SetInt("isTutorialShowed", 1);
                tutorial.Begin();
                // Waiting animTime (0.5 s) lets Hide's slide finish before ApplyStartTutorial
                // turns this menu off.
                Invoke("ApplyStartTutorial", animTime);
            }
            else
            {
                hud.gameObject.SetActive(true);
                hud.UpdateCharacterIcon();
                Invoke("ApplyStartGame", animTime);
            }

        }
    }


    private void ApplyStartGame()
    {
        gameplay.SetState(Gameplay.State.Ingame);
        // Turning the menu off stops its Update, so Escape no longer raises the exit prompt during
        // play.
        gameObject.SetActive(false);
        hud.ShowPowerupsButtons();
    }


    private void ApplyStartTutorial()
    {
        gameplay.SetState(Gameplay.State.Tutorial);
        gameObject.SetActive(false);
    }


    public void Show()
    {
        UpdateInfo();

        // The game is reset and put into the MainMenu state before the menu is turned on again.
        gameplay.Reset();
        gameplay.SetState(Gameplay.State.MainMenu);
        hud.gameObject.SetActive(false);
        gameObject.SetActive(true);

        // The spin sprite is stopped and its rotation cleared, and spinning starts again only
        // after the items finish sliding in.
        spinSprite.StopSpin();
        spinSprite.transform.localRotation = Quaternion.identity;
        Invoke("StartSpinSprite", animTime);

        foreach (AnimatedItem ai in animatedItems)
        {
            iTween.MoveTo(ai.gameObject, iTween.Hash(
                "position", ai.OriginalPosition,
                "time", animTime,
                "easetype", "easeOutSine"
            ));

        }
    }


    void Hide()
    {
        tk2dUIManager.UnregisterCamera(GetComponent<tk2dUICamera>());

        spinSprite.StopSpin();
        spinSprite.transform.localRotation = Quaternion.identity;

        foreach (AnimatedItem ai in animatedItems)
        {
            Vector3 amount;
            if (ai.direction == AnimatedItem.Direction.Right)
            {
                // Right items move only half a screen width; Up and Down move a full screen
                // height.
                amount = new Vector3(screenSize.width * 0.5f, 0, 0);
            }
            else
            {
                // Up items move up by the screen height and Down items move down by it; with a
                // height of 960, an Up item's y grows by 960.
                amount = new Vector3(0, ai.direction == AnimatedItem.Direction.Up ? screenSize.height : -screenSize.height, 0);
            }

            // Inactive items jump at once without a tween, so they end at the same off-screen
            // offset as the rest and Show brings them all back together.
            if (ai.gameObject.activeSelf)
            {
                iTween.MoveAdd(ai.gameObject, iTween.Hash(
                    "amount", amount,
                    "time", animTime,
                    "easetype", "easeInSine"
                ));
            }
            else
            {
                ai.transform.position += amount;
            }
        }
    }


    public void CheckGPlus()
    {
    }


    void StartSpinSprite()
    {
        spinSprite.StartSpin();
    }


    void OpenStore()
    {
        store.Show(gameObject, true, true);
    }


    void OpenAchievements()
    {
    }


    void OpenLeaderboards() {
        // An unauthenticated tap only starts sign-in; the leaderboards open on a later tap.
        if (GPGS.Instance.IsUserAuthenticated()) {
            GPGS.Instance.ShowLeaderboards();
        } else {
            GPGS.Instance.Authenticate();
        }
    }


    void OpenMissions()
    {
        missionsMenu.Show(gameObject, true, true);
    }


    void OpenOptions()
    {
        options.Show(gameObject, true, true);
    }


    void ExpandCharacters()
    {
        // Collapsing and expanding take 0.25 s, half of animTime.
        float expandTime = 0.25f;

        isCharacterExpanded = !isCharacterExpanded;

        // The spin sprite shrinks to zero while the buttons are out and grows back to full size
        // when they return.
        float newScale = isCharacterExpanded ? 0 : 1;
        iTween.ScaleTo(spinSprite.gameObject, iTween.Hash(
            "scale", new Vector3(newScale, newScale, 1),
            "time", expandTime,
            "OnCompleteTarget", gameObject,
            "OnComplete", "OnCompleteExpandCharacters"
        ));

        foreach (CharacterButton cb in characterButtons)
        {
            // Expanded buttons go to the positions saved in Start and collapsed ones go onto the
            // spin sprite; z stays at the saved value so the draw order holds.
            Vector3 newPos = isCharacterExpanded ? cb.OriginalPosition : spinSprite.transform.position;
            newPos.z = cb.OriginalPosition.z;
            iTween.MoveTo(cb.gameObject, newPos, expandTime);
        }
    }


    void OnCompleteExpandCharacters()
    {
        // Runs after every expand or collapse tween but acts only when StartGame is waiting, so a
        // plain toggle does nothing here.
        if (isWaitingToHide)
        {
            isWaitingToHide = false;
            Hide();

            hud.gameObject.SetActive(true);
            hud.UpdateCharacterIcon();
            Invoke("ApplyStartGame", animTime);
        }
    }


    void SelectedCharacter(tk2dUIItem item)
    {
        Settings.Character character = item.GetComponent<CharacterButton>().character;
        // Taps on locked characters are ignored.
        if (!Settings.IsCharacterLocked(character))
        {
            Settings.characterSelected = character;
            Settings.Save();
            // The picker is open when a character is tapped, so this toggle closes it.
            ExpandCharacters();
            UpdateInfo();

            // Each icon is put back at its OriginalPosition, the spin-sprite spot set in Start, so
            // the newly shown icon appears there.
            foreach (CharacterIcon ci in characterIcons)
            {
                AnimatedItem anim = ci.GetComponent<AnimatedItem>();
                if (anim)
                {
                    anim.transform.position = anim.OriginalPosition;
                }
            }
        }
    }


    private void OpenAppStore()
    {
        GA.API.Design.NewEvent("WebPlayer: OpenAppStore");
        Application.OpenURL("https://apps.example/app/game/id000000000");
    }


    private void OpenGooglePlay()
    {
        GA.API.Design.NewEvent("WebPlayer: OpenGooglePlay");
        Application.OpenURL("https://store.example/details?id=com.example.game");
    }
}
