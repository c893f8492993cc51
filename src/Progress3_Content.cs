/*
 * Drives a five-building progress map from saved progress and handles clicks on its scenarios.
 * Each scenario is keyed as building*10 + slot (building 3, slot 2 is id 32); UpdateBuilding walks
 * each building's Scenarios children by name and, from Global's unlock flags and best star counts,
 * sets star sprites, lock overlays and which of the played and unplayed buttons shows.
 * ClickScenarioButton buzzes on locked ids, closes the pause menu, then either fades to another
 * scene or continues the running game in place, with _fading blocking clicks once a fade starts.
 * PlayBuzzer routes an id to its unplayed button to buzz when it is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Progress3_Content : MonoBehaviour {
    //map
    public GameObject Building1;
    public GameObject Building2;
    public GameObject Building3;
    public GameObject Building4;
    public GameObject Building5;

    //stars
    public Sprite Star_Filled;
    public Sprite Star_Empty;
    /// <summary>
    /// Total-star display; Refresh updates it before the buildings so both reflect the same saved
    /// progress.
    /// </summary>
    [SerializeField] private Progress_Stars TotalStars;

    /// <summary>
    /// Copied from Global once in Start and used for every PlayOneShot here, so a volume change
    /// made later does not reach this component until Start runs again.
    /// </summary>
    private float volume;
    private AudioSource source;
    public AudioClip Confirm;
    public AudioClip Buzzer;
    public AudioClip Click;

    public Button Menu;
    public Button Pause;
    public Button TrophyRoom;

    /// <summary>
    /// ClickScenarioButton returns early while this is true, so a second click during a fade cannot
    /// start another EndScene.
    /// </summary>
    private bool _fading;
    private ScreenFader fadeScr;

    // Use this for initialization
    void Start() {
        volume = Global.Instance.Volume;
        source = GetComponent<AudioSource>();
        // Looked up once; the EndScene calls in ClickScenarioButton rely on a ScreenFader being
        // present when Start runs.
        fadeScr = FindObjectOfType<ScreenFader>();
        _fading = false;
        RefreshBuildings();
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Re-sync entry for when progress changes while the map is open; Start builds the building
    /// visuals only once.
    /// </summary>
    public void Refresh()
    {
        TotalStars.Refresh();
        RefreshBuildings();
    }

    public void ButtonClick()
    {
        AudioManager.Instance.PlayAudio3(AudioManager.Instance.confirm);
    }

    /// <summary>
    /// Flips the Menu button's interactable state, so two calls restore it.
    /// </summary>
    public void ToggleMenu()
    {
        Menu.interactable = !Menu.interactable;
    }

    /// <summary>
    /// Id is building*10 + slot, matching UpdateStars, so 52 is building 5, slot 2. The fading and
    /// lock checks return before anything else, so a locked click only buzzes and leaves pause
    /// state, LevelReplay and the skip flag untouched.
    /// </summary>
    public void ClickScenarioButton(int id)
    {
        Debug.Log("ClickScenarioButton");
        if (_fading)
        {
            Debug.Log("_fading");
            return;
        }

        bool locked = !Global.Instance.GetScenarioUnlocked(id);

        if (locked)
        {
            source.PlayOneShot(Buzzer, volume);
            return;
        }

        //close Pause if need be
        if (Global.Instance._PAUSED)
        {
            Debug.Log("_PAUSED");
            // The pause menu is toggled off before the scenario starts so it is not left open over
            // the game.
            SumPause pauseScr = FindObjectOfType<SumPause>();
            pauseScr.TogglePause();
        }

        //allow stars to be gotten
        if (Global.Instance.GetMaxStars(id) > 0)
        {
            // Only scenarios that already hold stars set LevelReplay; a first play leaves the flag
            // as it was.
            Global.Instance.LevelReplay = true;
        }

        Debug.Log("id=" + id);
        // Ids 31 and 32 fade straight to fixed scenes with no further conditions.
        if(id == 31)
        {
            Debug.Log("go to Int3_Memory");
            fadeScr.EndScene("Int3_Memory");
        }
        if (id == 32)
        {
            Debug.Log("go to Int3");
            fadeScr.EndScene("Int3");
        }

        // Set for the ids that lead to a scene; any other id leaves the map clickable. Branches
        // that stay in the current scene set it back to false.
        _fading = id == 31 || id == 32 || id == 51 || id == 52;

        //start the game
        if (id == 51)
        {
            // When the app starts at the security game: if the skip flag is set and the active
            // scene is already Security_Game, the progress window closes and play continues in
            // place; otherwise StartAtGuard is set and Security_Game is loaded by fade.
            if (Global.Instance.startAppAtSecurityGame)
            {
                if (Global.Instance.progressWindowSkipToFirstGame_Security && SceneManager.GetActiveScene().name == "Security_Game")
                {
                    GlobalMethods.Instance.CloseProgressWindow();
                    SecurityGame scr_Sec = FindObjectOfType<SecurityGame>();
                    scr_Sec.ContinueAfterStartGame();
                    _fading = false;
                }
                else
                {
                    Global.Instance.StartAtGuard = true;
                    fadeScr.EndScene("Security_Game");
                }
            }
            else if (Global.Instance.progressWindowSkipToFirstGame)
            {
                // Skip-to-first-game: no scene change, so the window closes, LoginScript continues
                // its first level and _fading is cleared to keep the map clickable later.
                GlobalMethods.Instance.CloseProgressWindow();

                LoginScript scr = FindObjectOfType<LoginScript>();
                scr.ContinueFirstLevel();
                _fading = false;
            }
            else if (Global.Instance.progressWindowSkipToFirstGame_Security)
            {
                // Same in-place continue, but for the security game's flag; reached only when
                // startAppAtSecurityGame and the general skip flag are both false.
                GlobalMethods.Instance.CloseProgressWindow();
                SecurityGame scr_Sec = FindObjectOfType<SecurityGame>();
                scr_Sec.ContinueAfterStartGame();
                _fading = false;
            }
            //ensures main menu isn't opened over the skipGames menu
            else if(Global.Instance.playTheGuardIntro)
            {
                // With the guard intro still to play, Main is loaded without setting StartAtGuard,
                // unlike the final branch.
                fadeScr.EndScene("Main");
            }
            else
            {
                Debug.Log("go to MainMain");
                Global.Instance.StartAtGuard = true;
                fadeScr.EndScene("Main");
            }
        }
        // Mirror of 51: when the app starts at the security game, 52 leads back to the first game
        // (in place if the skip flag is set, otherwise Main with StartAtGuard); otherwise it fades
        // to Security_Game.
        if (id == 52)
        {
            if (Global.Instance.startAppAtSecurityGame)
            {
                if (Global.Instance.progressWindowSkipToFirstGame)
                {
                    GlobalMethods.Instance.CloseProgressWindow();

                    LoginScript scr = FindObjectOfType<LoginScript>();
                    scr.ContinueFirstLevel();
                    _fading = false;
                }
                else
                {
                    Debug.Log("go to MainMain");
                    Global.Instance.StartAtGuard = true;
                    fadeScr.EndScene("Main");
                }
            }
            else
            {
                fadeScr.EndScene("Security_Game");
            }
        }


        // Played for every click that passed the fading and lock checks, including ids with no
        // scene branch, which leave _fading false.
        source.PlayOneShot(Confirm, volume);

        // Cleared only after the branches above have read it, so the skip to the first game
        // applies to one click.
        Global.Instance.progressWindowSkipToFirstGame = false;
    }

    public void Unpause()
    {
        if (Global.Instance._PAUSED)
        {
            SumPause pauseScr = FindObjectOfType<SumPause>();
            pauseScr.TogglePause();
        }
    }

    /// <summary>
    /// The tens digit picks the building, e.g. 43 goes to Building4, and GetButton uses the units
    /// digit as the slot; ids outside 10–59 do nothing.
    /// </summary>
    public void PlayBuzzer(int id)
    {
        if (id >= 10 && id <= 19)
        {
            GetButton(Building1, id);
        }
        else if (id >= 20 && id <= 29)
        {
            GetButton(Building2, id);
        }
        else if (id >= 30 && id <= 39)
        {
            GetButton(Building3, id);
        }
        else if (id >= 40 && id <= 49)
        {
            GetButton(Building4, id);
        }
        else if (id >= 50 && id <= 59)
        {
            GetButton(Building5, id);
        }

    }
    
    /// <summary>
    /// Only units digits 1–4 match a Scenario child, so slot 0 or 5–9 finds no button and plays
    /// nothing. Matching is by child name, so children with other names are passed over.
    /// </summary>
    private void GetButton(GameObject g, int id)
    {
        foreach(Transform child in g.transform)
        {
            if(child.name == "Scenarios")
            {
                foreach(Transform scenario in child.transform)
                {
                    if(scenario.name == "Scenario1" && id % 10 == 1)
                    {
                        foreach(Transform info in scenario.transform)
                        {
                            if (info.name == "Button") ButtonBuzzerCheck(info.gameObject, id);
                        }
                    }
                    if (scenario.name == "Scenario2" && id % 10 == 2)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Button") ButtonBuzzerCheck(info.gameObject, id);
                        }
                    }
                    if (scenario.name == "Scenario3" && id % 10 == 3)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Button") ButtonBuzzerCheck(info.gameObject, id);
                        }
                    }
                    if (scenario.name == "Scenario4" && id % 10 == 4)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Button") ButtonBuzzerCheck(info.gameObject, id);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses AudioManager's PlayAudio, while ButtonClick uses PlayAudio3 for the same confirm clip.
    /// </summary>
    public void CloseWindowSound()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);
    }

    /// <summary>
    /// Buzzes only when the unplayed button is active and not interactable, which UpdateButton sets
    /// up for a scenario with zero stars that is still locked; played buttons are not checked here.
    /// </summary>
    private void ButtonBuzzerCheck(GameObject g, int id)
    {
        foreach(Transform child in g.transform)
        {
            if(child.name == "ButtonUnplayed")
            {
                if (child.gameObject.activeSelf && !child.gameObject.GetComponent<Button>().interactable)
                {
                    AudioManager.Instance.PlayAudio(AudioManager.Instance.buzzer);
                }
            }
        }
    }

    private void RefreshBuildings()
    {
        UpdateBuilding(Building1, 1);
        UpdateBuilding(Building2, 2);
        UpdateBuilding(Building3, 3);
        UpdateBuilding(Building4, 4);
        UpdateBuilding(Building5, 5);
    }

    /// <summary>
    /// Scenarios whose GameObject is inactive are skipped, so their stars and buttons keep whatever
    /// state they had.
    /// </summary>
    private void UpdateBuilding(GameObject g, int building)
    {
        //level
        foreach (Transform child in g.transform)
        {
            //stages
            if (child.name == "Scenarios")
            {
                foreach (Transform scenario in child.transform)
                {
                    if (scenario.name == "Scenario1" && scenario.gameObject.activeSelf)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Score")
                            {
                                UpdateStars(info.gameObject, building, 1);
                            }
                            if (info.name == "Button")
                            {
                                UpdateButton(info.gameObject, building, 1);
                            }
                        }
                    }
                    if(scenario.name == "Scenario2" && scenario.gameObject.activeSelf)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Score")
                            {
                                UpdateStars(info.gameObject, building, 2);
                            }
                            if (info.name == "Button")
                            {
                                UpdateButton(info.gameObject, building, 2);
                            }
                        }
                    }
                    if (scenario.name == "Scenario3" && scenario.gameObject.activeSelf)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Score")
                            {
                                UpdateStars(info.gameObject, building, 3);
                            }
                            if (info.name == "Button")
                            {
                                UpdateButton(info.gameObject, building, 3);
                            }
                        }
                    }
                    if (scenario.name == "Scenario4" && scenario.gameObject.activeSelf)
                    {
                        foreach (Transform info in scenario.transform)
                        {
                            if (info.name == "Score")
                            {
                                UpdateStars(info.gameObject, building, 4);
                            }
                            if (info.name == "Button")
                            {
                                UpdateButton(info.gameObject, building, 4);
                            }
                        }
                    }
                }
            }
        }
    }

    private void UpdateStars(GameObject g, int building, int id)
    {
        // Progress is keyed by building*10 + slot, e.g. building 2, slot 3 reads id 23; the same
        // key feeds the unlock check.
        int stars = Global.Instance.GetMaxStars(((building * 10)+ id));
        //is it unlocked?
        bool unlocked = Global.Instance.GetScenarioUnlocked(((building * 10) + id));


        // Star n gets the filled sprite when stars >= n, so stars = 2 fills Star1 and Star2 and
        // leaves Star3 empty; when locked, all three stars are hidden and the Locked overlay shown
        // instead, with sprites still set for when it unlocks.
        foreach (Transform child in g.transform)
            {
                if(child.name == "Star1")
                {
                    if (stars >= 1)
                    {
                        child.GetComponent<Image>().sprite = Star_Filled;
                    }
                    else
                    {
                        child.GetComponent<Image>().sprite = Star_Empty;
                    }

                    if (!unlocked)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }

                if(child.name == "Star2")
                {
                    if (stars >= 2)
                    {
                        child.GetComponent<Image>().sprite = Star_Filled;
                    }
                    else
                    {
                        child.GetComponent<Image>().sprite = Star_Empty;
                    }

                    if (!unlocked)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }
            
            if(child.name == "Star3")
                {
                    if (stars >= 3)
                    {
                        child.GetComponent<Image>().sprite = Star_Filled;
                    }
                    else
                    {
                        child.GetComponent<Image>().sprite = Star_Empty;
                    }

                    if (!unlocked)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }

                if (child.name == "Locked")
                {
                    if (!unlocked)
                    {
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
        }

    }

    private void UpdateButton(GameObject g, int building, int id)
    {
        // Zero stars shows only ButtonUnplayed, one or more shows only ButtonPlayed; the unlock
        // state sets interactability on ButtonUnplayed alone, which ButtonBuzzerCheck later reads.
        int stars = Global.Instance.GetMaxStars(((building * 10) + id));

        foreach(Transform child in g.transform)
        {
            if(child.name == "ButtonUnplayed")
            {
                if (stars > 0)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    child.gameObject.SetActive(true);
                }

                //check if unlocked
                if(!Global.Instance.GetScenarioUnlocked(((building * 10) + id)))
                {
                    child.gameObject.GetComponent<Button>().interactable = false;
                }
                else
                {
                    child.gameObject.GetComponent<Button>().interactable = true;
                }
            }
            if(child.name == "ButtonPlayed")
            {
                if (stars == 0)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    child.gameObject.SetActive(true);
                }
            }
        }
    }
}
