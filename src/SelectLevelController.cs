/*
 * Runs the level-select scene. On Start it prepares the intercom, hooks up events, builds an
 * asteroid object for each available mission in the player's current stage, and shows the player's
 * money and level. Each frame, Update eases the shared bkOffset toward the followed asteroid,
 * passes it to the background, fades the explosion flash, and handles Escape and the shift level
 * keys. Following an asteroid through setFollowMode stores its ident in the player data and opens
 * one of four mission dialogs, chosen by mission level and status. ActivatePanel keeps one side
 * panel open at a time, and every scene change goes through SwitchScene so that event handlers are
 * detached first.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;




/// <summary>
/// Apart from the intercom objects checked in DetachHandlers, the scene references below are used
/// without null checks, so each one must be assigned before Start runs.
/// </summary>
public class SelectLevelController : MonoBehaviour
{
    public GameObject backgroundCamera;
    public GameObject menuMusic;
    public BackgroundController background;

    /// <summary>
    /// Background offset in texture units. onSkyTouchMove wraps each axis into [-0.5, 0.5), Update
    /// moves it toward the followed asteroid's coords without wrapping it, and it is passed to
    /// background.setCoords every frame.
    /// </summary>
    public Vector2 bkOffset;

    /// <summary>
    /// The last panel passed through ActivatePanel. Asking for the same panel again without
    /// forceOpen falls back to Asteroids, so buttons that pass forceOpen false act as toggles.
    /// </summary>
    public SLCPanel currentPanel;

    public int[] asteroids;

    public GameObject asteroidGroup;
    public GameObject parentCanvas;
    public GameObject asteroidPrefab;
    public GameObject followerPrefab;
    /// <summary>
    /// The followed asteroid object, or null. It is set only through setFollowMode, and it drives
    /// camera easing, the countdown and the targets of StartMissionBtn and debugBoomBtn.
    /// </summary>
    private GameObject followObject;
    public GameObject followers;
    public GameObject missionDialog;
    public GameObject missionDialogObjectCenter;
    public GameObject[] missionDialogTexts;

    public GameObject mission2Dialog;
    public GameObject mission2DialogObjectCenter;
    public GameObject[] mission2DialogTexts;

    public GameObject mission3Dialog;
    public GameObject mission3DialogObjectCenter;
    public GameObject[] mission3DialogTexts;
    public GameObject countdownTimer;

    public GameObject mission4Dialog;
    public GameObject mission4DialogObjectCenter;
    public GameObject[] mission4DialogTexts;


    public GameObject moneyText;
    public GameObject moneyAudio1;
    public GameObject moneyAudio2;
    public GameObject timer1;
    public GameObject timer2;

    public GameObject stageText;

    public GameObject currentLevelText;

    public GameObject boomLight;
    /// <summary>
    /// Alpha of the explosion flash. SplitOrDestroyAsteroid sets it to 1, and Update lowers it to
    /// zero over about three seconds.
    /// </summary>
    private float boomLightOpacity;
    public GameObject explosionAudio;

    public GameObject videoAdsIcon;
    

    public GameObject btnClickSound;
    public GameObject pauseWindow;
    public GameObject[] pauseWindowTexts;
    /// <summary>
    /// The whole second the countdown showed on its previous call, so a tick sound plays only when
    /// the displayed second changes.
    /// </summary>
    private int oldsec;
    public GameObject inventoryControlPanel;
    public GameObject gameStoreControlPanel;
    public GameObject missionTreeControlPanel;
    public GameObject equipmentControlPanel;

    //Intercom
    public GameObject intercomBtn;
    public GameObject intercomPanel;

    /// <summary>
    /// Maps an asteroid ident to the object created by the last RedrawAsteroids. It is emptied
    /// together with the objects in ClearAsteroids, and the order its keys enumerate in is the
    /// cycle used by the next and previous buttons.
    /// </summary>
    public Dictionary<string, GameObject> shownAsteroids;
    /// <summary>
    /// Ident of the most recently followed asteroid. Unlike currentFollowObjectIdent it is not
    /// cleared when following stops, so next, previous and explore can still work from it.
    /// </summary>
    public string lastShownAsteroid = string.Empty;

    void Awake()
    {
        // Created in Awake because Start, through RedrawAsteroids and ClearAsteroids, already
        // reads and clears this dictionary.
        shownAsteroids = new Dictionary<string, GameObject>();
        background = BackgroundController.CreateInstance(
            backgroundCamera.transform, backgroundCamera,
            new Vector2(0, 0), new Vector2(0, 0), false
        );
    }

    //INTERCOM BEGIN ------------------
    private void AttachHandlers()
    {
        // Every subscription made here is undone in DetachHandlers, which runs before each scene
        // switch and again in OnDestroy.
        intercomBtn.GetComponent<IntercomBtnController>().OnClick += OpenIntercomPanel;
        intercomPanel.GetComponent<IntercomUIController>().OnRequestShow += IntercomUIRequestShow;
        GameControl.control.OnSoundLevelChanged += SetMusicVolume;
    }

    /// <summary>
    /// Running twice, once from SwitchScene and once from OnDestroy, does no harm, because removing
    /// a delegate that is not subscribed changes nothing. The null checks skip intercom objects
    /// that are missing or already destroyed.
    /// </summary>
    private void DetachHandlers()
    {
        if (intercomBtn != null)
        {
            Debug.Log("Detached1");
            intercomBtn.GetComponent<IntercomBtnController>().OnClick -= OpenIntercomPanel;
        }

        if (intercomPanel != null)
        {
            Debug.Log("Detached2");
            intercomPanel.GetComponent<IntercomUIController>().OnRequestShow -= IntercomUIRequestShow;
        }

        GameControl.control.OnSoundLevelChanged -= SetMusicVolume;
    }

    //INTERCOM END --------------------


    private void SwitchScene(string sceneName)
    {
        // Plain switch without the loading screen, used for the menu and for reloading this scene.
        SwitchScene(sceneName, false);
    }

    /// <summary>
    /// When isSwitchingScreen is true the load goes through LoadingScreenManager, which
    /// GoToAsteroid uses. Otherwise the scene is loaded directly. Handlers are always detached
    /// before the load starts.
    /// </summary>
    private void SwitchScene(string sceneName, bool isSwitchingScreen)
    {
        DetachHandlers();
        if (isSwitchingScreen) LoadingScreenManager.LoadScene(sceneName);
        else SceneManager.LoadScene(sceneName);

    }

    // Start is called before the first frame update
    void Start()
    {
        //INTERCOM BEGIN ------------------
        var intercom = GameControl.control.playerData.intercom;
        // In-mission intercom messages are removed and the stats recounted before both intercom
        // controllers are initialized with the same intercom object, and only then are the
        // handlers attached.
        intercom.RemoveInMissionMessagesAll();

        //------------------------------
        intercom.RecountStats();
        intercomBtn.GetComponent<IntercomBtnController>().Initialize(intercom);
        intercomPanel.GetComponent<IntercomUIController>().Initialize(intercom);
        AttachHandlers();
        //INTERCOM END --------------------

        SetMusicVolume();

        pauseWindow.SetActive(false);
        // The pause window starts hidden, and its text templates are filled once here.
        GameControl.control.FillTextTemplates(pauseWindowTexts);

        // forceOpen makes Asteroids open even when currentPanel already holds it, which sets the
        // header to the stage name.
        ActivatePanel(SLCPanel.Asteroids, false, true);
        RedrawAsteroids();
        ShowCurrentLevel();
        // N0 gives the whole amount with group separators of the current culture, for example
        // 12345.6 becomes "12,346" under an English culture.
        moneyText.GetComponent<TextMeshProUGUI>().text = string.Format("{0:N0}", GameControl.control.playerData.money);
        UpdateVideoAdsIcon();
    }

    void OnDestroy()
    {
        DetachHandlers();
    }

    //INTERCOM BEGIN ------------------



    public void SetMusicVolume()
    {
        // Music is all or nothing. A global volume above 0.75 gives full volume and anything else
        // mutes it, so 0.75 gives 0 and 0.8 gives 1.
        float vol = GameControl.control.getGlobalVolume();
        menuMusic.GetComponent<AudioSource>().volume = (vol > 0.75f)?1.0f:0.0f;
    }

    //INTERCOM END --------------------

    public void ShowCurrentLevel()
    {
        var lvl = GameControl.control.playerData.currentLevel;
        currentLevelText.GetComponent<TextMeshProUGUI>().text = lvl.ToString();
    }

    /// <summary>
    /// Rebuilds the scene from the player data. It hides the dialogs, destroys the old objects,
    /// then creates one object for each available mission whose asteroid exists and is not
    /// destroyed, and finally restores following by the stored ident. If no object matches,
    /// setFollowMode(null) clears that stored ident.
    /// </summary>
    public void RedrawAsteroids()
    {
        /// MissionDialog should be invisible after turning back

        cancelMissionDialog();
        ClearAsteroids();

        int stageId = GameControl.control.playerData.currentStage;

        GameObject newFollowObject = null;

        // When the current stage has no library entry, only an error is logged. The scene stays
        // empty and following is left as it was.
        if(GameControl.control.stages_library[stageId] != null)
        {
            var missionsIds = GameControl.control.playerData.getAvailableMissionsAtStage(stageId);

            var currentFollowIdent = GameControl.control.playerData.currentFollowObjectIdent;
            
            foreach (var missionIdent in missionsIds)
            {
                MissionUserData musd = GameControl.control.playerData.getMissionUserData(missionIdent);
                var misd = musd.getMissionLib();
                var astIdent = misd.ast_ident;


                var adata = GameControl.control.playerData.FindAsteroidByName(astIdent);

                if (adata != null && !adata.is_destroyed)
                {
                    
                    // Arming the after-mission timer moves the status to SequenceStarted, so later
                    // redraws do not arm it again.
                    if(musd.status == MissionStatus.JustCompleted)
                    {
                        StartAfterMissionSequence(adata, misd.type);
                        musd.status = MissionStatus.SequenceStarted;
                    }
                    
                    bool is_none_active = false;
                    // A mission is locked while its level is above the player's. For example, a
                    // level 5 mission is locked at level 4 and open at level 5.
                    if (misd.level > GameControl.control.playerData.currentLevel)
                    {
                        is_none_active = true;
                    } else
                    {
                        is_none_active = false;
                    }
                    
                    
                    var go = showAsteroidOnScene(adata, is_none_active, musd.ident);
                    // When several missions share one asteroid, each still gets an object, but
                    // only the first one is recorded under the asteroid's ident.
                    if (!shownAsteroids.ContainsKey(adata.ident))
                    {
                        shownAsteroids.Add(adata.ident, go);
                    }

                    if (currentFollowIdent != string.Empty && currentFollowIdent == adata.ident)
                    {
                        if (!adata.is_destroyed)
                            newFollowObject = go;
                    }
                }

            }
            // setFollowMode also opens the dialog for the followed asteroid, after
            // cancelMissionDialog above has hidden all dialogs.
            setFollowMode(newFollowObject);
            // Snaps the offset to the followed asteroid so the view does not ease in from its old
            // position.
            setUpCamera();
        } else
        {
            Debug.LogError("Wrong currentStage! "+ stageId);
        }
    }

    /// <summary>
    /// Types H and G, the ones OnAsteroidSequenceCompleted splits or destroys, get a random
    /// countdown of 10 to 20 seconds (Random.value 0.3 gives 13 s) in AsteroidBoom mode. Every
    /// other type gets a fixed 4 s Delay.
    /// </summary>
    public void StartAfterMissionSequence(AstData adata, string missionType)
    { 
        if(missionType == "H" || missionType=="G")
        {
            adata.time_to_boom = Random.value * 10  + 10f;
            adata.afterMissionSeqType = AfterMissionSequenceType.AsteroidBoom;
        }
        else
        {
            adata.afterMissionSeqType = AfterMissionSequenceType.Delay;
            adata.time_to_boom = 4f;
        }
    }

    public void UpdateVideoAdsIcon()
    {
        // The icon is shown only while an ad is ready. It is refreshed in Start and after each ad
        // result.
        videoAdsIcon.SetActive(GameControl.control.isVideoAdsReady());
    }

    public void setHeaderText(string str)
    {
        stageText.GetComponent<TextMeshProUGUI>().text = str;
    }

    public GameObject showAsteroidOnScene(AstData adata, bool is_locked, string mission_ident)
    {
        // The object is parented under asteroidGroup, because ClearAsteroids and
        // SplitOrDestroyAsteroid find asteroids by scanning that group's children.
        GameObject newAsteroid = Instantiate(asteroidPrefab, asteroidGroup.transform.position, Quaternion.identity, asteroidGroup.transform);

        newAsteroid.GetComponent<AsteroidController>().Initialize(parentCanvas, adata, is_locked, this, mission_ident);

        return newAsteroid;
    }
    
    void ClearAsteroids()
    {
        // Destroy takes effect at the end of the frame, so the old children stay in the group
        // until then. The dictionary is cleared right away, so lookups by ident stop finding them
        // at once.
        Transform trans = asteroidGroup.GetComponent<Transform>();
        int ccount = trans.childCount;
        for (int i = ccount-1; i>=0; i--)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
        shownAsteroids.Clear();
    }

    private void setUpCamera()
    {
        if (followObject!=null)
        {
            bkOffset = followObject.GetComponent<AsteroidController>().parentAstData.coords;
        }
    }

    public void backToStageSelect()
    {
        // The followed asteroid's ident is saved before leaving, so the next RedrawAsteroids can
        // follow it again.
        var currentGO = followObject;
        if (currentGO != null && currentGO.GetComponent<AsteroidController>() != null)
        {
            AsteroidController selAsteroid = currentGO.GetComponent<AsteroidController>();
            AstData adata = selAsteroid.parentAstData;
            GameControl.control.playerData.currentFollowObjectIdent = adata.ident;
        }
        SwitchScene("StartMenu");
    }

    public void backToStageSelectBtn()
    {
        backToStageSelect();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape opens the pause menu, and a second Escape while the pause window shows leaves for
        // StartMenu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (pauseWindow.activeSelf)
            {
                backToStageSelect();
            }
            else
            {
                PauseMenuBtn();
            }
        }
        
        // Shift+O and Shift+P lower or raise the player level, clamped to 1..30, and rebuild the
        // scene. The return skips the rest of this frame's Update.
        if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown(KeyCode.O))
            {
                var lvl = GameControl.control.playerData.currentLevel;
                lvl--;
                if (lvl < 1) lvl = 1;

                GameControl.control.playerData.currentLevel = lvl;
                RedrawAsteroids();
                ShowCurrentLevel();
                return;
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                var lvl = GameControl.control.playerData.currentLevel;
                lvl++;
                if (lvl > 30) lvl = 30;

                GameControl.control.playerData.currentLevel = lvl;
                RedrawAsteroids();
                ShowCurrentLevel();
                return;
            }

        }
        

        // On each axis whose gap from the current offset exceeds 0.5, the target is shifted one
        // unit toward the offset, so the move takes the shorter way across the wrap. With offset x
        // 0.4 and asteroid x -0.4, the gap is 0.8, the target becomes 0.6, and the view moves 0.2
        // instead of 0.8.
        if (followObject != null)
        {
            AstData adata = followObject.GetComponent<AsteroidController>().parentAstData;
            Vector2 c_asteroid = adata.coords;
            Vector2 c_old = bkOffset;
            if (Mathf.Abs(c_asteroid.x - c_old.x) <= 0.5f)
            {

            }
            else if (c_old.x > c_asteroid.x)
            {
                c_asteroid.x += 1f;
            }
            else
            {
                c_asteroid.x -= 1f;
            }

            if (Mathf.Abs(c_asteroid.y - c_old.y) <= 0.5f)
            {

            }
            else if (c_old.y > c_asteroid.y)
            {
                c_asteroid.y += 1;
            }
            else
            {
                c_asteroid.y -= 1;
            }

            // Each frame covers deltaTime*5 of the remaining distance, which is about 8% per frame
            // at 60 fps.
            bkOffset = Vector2.Lerp(c_old, c_asteroid, Time.deltaTime * 5);

            if (adata.afterMissionSeqType==AfterMissionSequenceType.AsteroidBoom)
            {
                // The countdown refreshes every frame during an AsteroidBoom sequence. Values at
                // or below -50, such as the -100 set by debugBoomBtn and on new fragments, skip
                // the refresh.
                if (adata.time_to_boom > -50) updateCountDownTimer();
            }
        }

        // This runs even when nothing is followed, so sky drags from onSkyTouchMove show up.
        background.setCoords(bkOffset);

        if (boomLightOpacity > 0.01f)
        {
            // Opacity falls by a third per second, so a flash at 1 lasts about three seconds. At
            // 0.01 the image is made fully transparent and deactivated, and this block stops
            // running.
            boomLightOpacity -= Time.deltaTime / 3.0f;
            if (boomLightOpacity <= 0.01f)
            {
                boomLight.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                boomLight.SetActive(false);
            }
            else
            {
                boomLight.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, boomLightOpacity);
            }
        }
    }

    public void onSkyTouchMove(Vector2 v)
    {
        // Dividing the drag delta by the scaled texture size turns it into a fraction of the
        // texture, and subtracting it makes the sky follow the finger. x - Floor(x + 0.5) wraps
        // into [-0.5, 0.5), so 0.7 becomes 0.7 - 1 = -0.3.
        Vector2 bkScaledSize = background.getTextureSizeScaled();
        float newX = bkOffset.x - v.x / bkScaledSize.x;
        float newY = bkOffset.y - v.y / bkScaledSize.y;
        bkOffset = new Vector2(newX - Mathf.Floor(newX + 0.5f), newY - Mathf.Floor(newY + 0.5f));
    }

    public void onSkyTouch()
    {
        // Tapping the sky stops following, and through ShowMissionDialog(null) the view returns to
        // the Asteroids panel with the dialogs closed.
        setFollowMode(null);
    }

    public void setFollowMode(GameObject go)
    {
        // Only objects with an AsteroidController can be followed. Anything else is treated like
        // null and clears the stored ident. Whatever the target, the method ends by showing the
        // dialog for it.
        if (go == null)
        {
            followObject = null;
            GameControl.control.playerData.currentFollowObjectIdent = string.Empty;
        }
        else if (go.GetComponent<AsteroidController>() != null)
        {
            followObject = go;
            var astIdent = go.GetComponent<AsteroidController>().parentAstData.ident;
            GameControl.control.playerData.currentFollowObjectIdent = astIdent;
            lastShownAsteroid = astIdent;
        }
        else
        {
            followObject = null;
            GameControl.control.playerData.currentFollowObjectIdent = string.Empty;
        }

        ShowMissionDialog(followObject);
    }

    public void FollowAsteroidByIdent(string ident)
    {
        // An ident with no object from the last redraw is ignored.
        if (shownAsteroids.ContainsKey(ident))
        {
            setFollowMode(shownAsteroids[ident]);
        }
    }

    public void GoToAsteroid (AstData ast, string mission_ident)
    {
        // Both idents are written to GameControl before SceneAsteroid is loaded through the
        // loading screen.
        GameControl.control.playerData.currentFollowObjectIdent = ast.ident;
        GameControl.control.currentMissionIdent = mission_ident;
        SwitchScene("SceneAsteroid", true);
    }

    public void ShowMissionDialog(GameObject go)
    {
        // The dialogs are checked in order. A locked mission shows mission4 whatever its status,
        // then NotSpawned shows mission2, TaskGiven shows missionDialog, and JustCompleted or
        // SequenceStarted missions of type G or H show mission3. Other types in those two statuses
        // show no dialog.
        if (go != null && go.GetComponent<AsteroidController>() != null)
        {
            // Activating Asteroids closes the MissionDialog panel too, which hides all four
            // dialogs before one of them is shown. It also plays the click sound.
            ActivatePanel(SLCPanel.Asteroids, true, true);
            AsteroidController selAsteroid = go.GetComponent<AsteroidController>();
            AstData adata = selAsteroid.parentAstData;
            MissionUserData musd = GameControl.control.playerData.getMissionUserData(selAsteroid.respectiveMission);
            if (musd != null)
            {
                MissionData misd = musd.getMissionLib();
                if (misd.level > GameControl.control.playerData.currentLevel)
                {
                    var dict4 = new Dictionary<string, string> { { "name", adata.asteroid_name }, { "rank", misd.level.ToString() } };
                    GameControl.control.FillTextTemplates(mission4DialogTexts, dict4);
                    mission4Dialog.SetActive(true);

                } else if (musd.status == MissionStatus.NotSpawned)
                {
                    var dict2 = new Dictionary <string, string> { { "name", adata.asteroid_name }, { "type", adata.getTypeName() }, { "owner", misd.getAsteroidOwner() }, { "mission_name", misd.getMissionName() } };
                    GameControl.control.FillTextTemplates(mission2DialogTexts, dict2);
                    mission2Dialog.SetActive(true);
                }
                else if (musd.status == MissionStatus.TaskGiven)
                {
                    var dict = new Dictionary<string, string> { { "name", adata.asteroid_name }, { "type", adata.getTypeName() }, { "owner", misd.getAsteroidOwner() }, { "mission_name", misd.getMissionName() } };
                    GameControl.control.FillTextTemplates(missionDialogTexts, dict);
                    missionDialog.SetActive(true);
                }
                else if (musd.status == MissionStatus.JustCompleted || musd.status == MissionStatus.SequenceStarted)
                {
                    if (misd.type == "G" || misd.type == "H")
                    {
                        var dict3 = new Dictionary<string, string> { { "name", adata.asteroid_name }, { "type", adata.getTypeName() }, { "owner", misd.getAsteroidOwner() } };
                        GameControl.control.FillTextTemplates(mission3DialogTexts, dict3);
                        // Filling the timer before the dialog becomes visible means it never shows
                        // a stale time.
                        updateCountDownTimer();
                        mission3Dialog.SetActive(true);
                    }
                }
                else
                {
                    Debug.Log("Unknown status of mission");
                }
            }
        }
        else
        {
            // With nothing to follow, the view returns to Asteroids silently, and closing the
            // MissionDialog panel hides the dialogs.
            ActivatePanel(SLCPanel.Asteroids, false, true);
        }
    }

    public string GetLastShownAsteroidIdent()
    {
        // Returns lastShownAsteroid while it still has an object. Otherwise it returns the first
        // key the dictionary enumerates, or an empty string when nothing is shown.
        if (lastShownAsteroid == string.Empty || !shownAsteroids.ContainsKey(lastShownAsteroid))
        {
            if (shownAsteroids.Keys.Count > 0)
            {
                foreach (var ast in shownAsteroids.Keys)
                {
                    return ast;
                }
            }
            else
            {
                return string.Empty;
            }
        } else
        {
            return lastShownAsteroid;
        }
        return string.Empty;
    }
    
    public void BtnNextMission()
    {
        var lastAstIdent = GetLastShownAsteroidIdent();
        if (lastAstIdent == string.Empty) return;

        string finded = string.Empty;
        List<string> keys = new List<string>();
        foreach(var k in shownAsteroids.Keys)
        {
            keys.Add(k);
        }

        // Steps to the next key, wrapping at the end. With keys [A, B, C] and last C, n becomes 3,
        // wraps to 0, and A is followed. A single asteroid selects itself again.
        for(int i = 0; i<keys.Count; i++)
        {
            if (keys[i]==lastAstIdent)
            {
                int n = i + 1;
                if (n >= keys.Count) n = 0;
                finded = keys[n];
                break;
            }
        }

        if(finded!=string.Empty)
        {
            FollowAsteroidByIdent(finded);
        }
    }

    public void BtnPrevMission()
    {
        var lastAstIdent = GetLastShownAsteroidIdent();
        if (lastAstIdent == string.Empty) return;

        string finded = string.Empty;
        List<string> keys = new List<string>();
        foreach (var k in shownAsteroids.Keys)
        {
            keys.Add(k);
        }

        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i] == lastAstIdent)
            {
                // Steps back, wrapping at the start. With keys [A, B, C] and last A, n becomes -1,
                // wraps to 2, and C is followed.
                int n = i-1;
                if (n <0) n = keys.Count-1;
                finded = keys[n];
                break;
            }
        }
        if (finded !=string.Empty)
        {
            FollowAsteroidByIdent(finded);
        }
    }

    public void updateCountDownTimer()
    {
        GameObject go = followObject;
        float timeToBoom = 0.0f;
        if (go != null && go.GetComponent<AsteroidController>() != null)
        {
            AsteroidController selAsteroid = go.GetComponent<AsteroidController>();
            // Time counts only when at least one bomb is active and time_to_boom is not negative.
            // Otherwise it shows 0.
            timeToBoom = selAsteroid.parentAstData.n_bombs_activated > 0 && selAsteroid.parentAstData.time_to_boom >= 0f ? selAsteroid.parentAstData.time_to_boom : 0;
        }
        
        int sec = Mathf.FloorToInt(timeToBoom);

        // The display is "00:" plus whole seconds padded to two digits, so 13.7 shows "00:13".
        countdownTimer.GetComponent<TextMeshProUGUI>().text = "00:" + string.Format("{0:D2}", sec);
        // Red below 5 s, yellow otherwise. Because sec is floored, 4.9 gives sec 4, which is red
        // and plays timer2, matching the sound rule below.
        countdownTimer.GetComponent<TextMeshProUGUI>().color = timeToBoom < 5 ? new Color(1,0,0,1.0f):new Color(1,1,0,1.0f); 

        if (oldsec != sec)
        {
            if(sec>4)
            {
                timer1.GetComponent<AudioSource>().Play();
            }
            else
            {
                timer2.GetComponent<AudioSource>().Play();
            }
        }

        oldsec = sec;

    }

    /// <summary>
    /// Hides all four dialogs whatever their state.
    /// </summary>
    public void cancelMissionDialog()
    {
        missionDialog.SetActive(false);
        mission2Dialog.SetActive(false);
        mission3Dialog.SetActive(false);
        mission4Dialog.SetActive(false);
    }
    
    public void StartMissionBtn()
    {
        // Acts only while an asteroid with an AsteroidController is followed.
        GameObject go = followObject;
        if (go != null && go.GetComponent<AsteroidController>() != null)
        {
            AsteroidController selAsteroid = go.GetComponent<AsteroidController>();
            GoToAsteroid(selAsteroid.parentAstData, selAsteroid.respectiveMission);
        }
    }
    
    public void canNotPay()
    {
        moneyAudio2.GetComponent<AudioSource>().Play();
        // Turns the money text red for 0.8 s through MoneyTextAnimation and plays the second money
        // sound.
        moneyText.GetComponent<MoneyTextAnimation>().temp_color = Color.red;
        moneyText.GetComponent<MoneyTextAnimation>().stop_time = Time.time + 0.8f;
    }

    public void addMoney(float cost)
    {
        // Adds to the stored money, redraws the total with N0 formatting as in Start, and plays
        // the first money sound.
        GameControl.control.playerData.money += cost;
        moneyText.GetComponent<TextMeshProUGUI>().text = string.Format("{0:N0}", GameControl.control.playerData.money);
        moneyAudio1.GetComponent<AudioSource>().Play();
    }
    
    public void ExploreMissionBtn()
    {
        var go = followObject; 
        // The target comes from the last shown ident, not from followObject, so the button also
        // works after following has stopped.
        var lastAstIdent = GetLastShownAsteroidIdent();
        if (lastAstIdent == string.Empty) return;
        
        if (shownAsteroids.ContainsKey(lastAstIdent) && shownAsteroids[lastAstIdent] != null)
        {
            AsteroidController selAsteroid = shownAsteroids[lastAstIdent].GetComponent<AsteroidController>();
            if (selAsteroid != null)
            {   
                string miss_ident = selAsteroid.respectiveMission;
            
                MissionUserData musd = GameControl.control.playerData.getMissionUserData(miss_ident);

                if (musd != null)
                {
                    // Only a NotSpawned mission advances to TaskGiven, and any other status leaves
                    // the button without effect.
                    if (musd.status == MissionStatus.NotSpawned)
                    {
                        musd.status = MissionStatus.TaskGiven;
                        // Following null first closes the open dialog. Following the saved object
                        // again then shows the TaskGiven dialog, or clears following if nothing
                        // was followed.
                        setFollowMode(null);
                        setFollowMode(go);
                        selAsteroid.forceUpdateDesign();
                        
                        // Fires the GetTask scenario trigger under the mission ident with the
                        // suffix "_mission".
                        GameControl.control.gameScenario.MakeTrigger(new ScenarioTrigger(GameControl.control.gameScenario, musd.ident + "_mission", ScenarioElementEvent.GetTask, (TNodeValue)0f));
                    }
                }
            }
        }
    }

    public void debugBoomBtn()
    {
        GameObject go = followObject;
        if (go != null && go.GetComponent<AsteroidController>() != null)
        {
            AsteroidController selAsteroid = go.GetComponent<AsteroidController>();
            AstData ast = selAsteroid.parentAstData;
            // Sets one active bomb, time -100 and AsteroidBoom mode on the followed asteroid, then
            // reloads this scene. With -100, Update skips the countdown and updateCountDownTimer
            // would show 0.
            ast.n_bombs_activated = 1;
            ast.time_to_boom = -100;
            ast.afterMissionSeqType = AfterMissionSequenceType.AsteroidBoom;
            
            SwitchScene("SelectLevelScene");
        }
    }

    public void SplitOrDestroyAsteroid(AstData adata, bool is_destroy)
    {
        if(adata!=null)
        {
            // The data is marked destroyed and inactive first. Then the flash starts at full
            // opacity.
            adata.is_destroyed = true;
	        adata.is_active = false;
            boomLightOpacity = 1.0f;
            boomLight.SetActive(true);
            Transform trans = asteroidGroup.GetComponent<Transform>();
            int ccount = trans.childCount;
            for (int i = ccount-1; i>=0;i--)
            {
                // Every child whose data ident matches is destroyed, which includes extra objects
                // made for other missions on the same asteroid. The dialogs close when the
                // followed object is among them.
                if (trans.GetChild(i).gameObject.GetComponent<AsteroidController>().parentAstData.ident == adata.ident)
                {
                    if (followObject != null && followObject == trans.GetChild(i).gameObject)
                    {
                        cancelMissionDialog();
                    }
                    Destroy(trans.GetChild(i).gameObject);
                }
            }
            List<string> parts = new List<string>();
            if(!is_destroy)
            {
                // Fragment idents come from getParts. Only idents found in asteroid_library become
                // fragments.
                string[] asts = adata.getParts();
                for(int j = 0; j< asts.Length; j++)
                {
                    parts.Add(asts[j]);
                }
                Debug.Log("Split to "+ parts.Count +" parts");
            } else
            {
                Debug.Log("Completely destroy");
            }

            // For a full destroy, parts is empty and this divides by zero, giving Infinity, but the
            // loop below never uses it. For a split, the fragments are spaced 360/N degrees apart
            // and all turned by one random angle.
            float angle = 360f / parts.Count;
            float turn = 360f * Random.value;
            float speed = adata.speed.magnitude;

            // The jitter scales angle * j, so fragment 0 leaves exactly at turn. With 3 parts,
            // angle 120 and turn 40, the fragments head near 40°, 160° (±12°) and 280° (±24°).
            for (int j = 0; j<parts.Count; j++)
            {
                if (GameControl.control.asteroid_library.ContainsKey(parts[j]))
                {
                    var aAstData = GameControl.control.playerData.addAsteroidToUser(parts[j]);
                    // A fragment the player data already holds as destroyed is only kept inactive.
                    // Otherwise it takes the parent's stage, position and rotation.
                    if(aAstData.is_destroyed)
                    {
                        aAstData.is_active = false;
                    } else
                    {
                        // The angle and speed are jittered by ±10% and the spin by ±25%.
                        float ang = turn + angle * j *(1 + (Random.value - 0.5f) * 0.2f);
                        float spd = speed * (1 + (Random.value - 0.5f) * 0.2f);
                        aAstData.stage_id = adata.stage_id;
                        aAstData.coords = adata.coords;
                        aAstData.speed = new Vector2(spd * Mathf.Cos(ang * Mathf.Deg2Rad),spd * Mathf.Sin(ang * Mathf.Deg2Rad));
                        aAstData.rotation = adata.rotation;
                        aAstData.rotation_speed = adata.rotation_speed * (1 + (Random.value - 0.5f) * 0.5f);
                        aAstData.is_destroyed = false;

                        // New fragments start with no bombs and time -100, so no countdown runs
                        // for them.
                        aAstData.time_to_boom = -100f;
                        aAstData.n_bombs_activated = 0;
                        aAstData.is_active = true;
                    }
                }
            }
        }
    }
	
    public void runExplosionAudio()
    {
        // Playback starts 2 seconds into the clip.
        explosionAudio.GetComponent<AudioSource>().time = 2;
        explosionAudio.GetComponent<AudioSource>().Play();
    }
	
    public void OnAsteroidSequenceCompleted(AstData adata, string mission_ident)
    {
        Debug.Log("AfterSuccess Sequence Completed for Mission = " + mission_ident);

        MissionUserData musd = GameControl.control.playerData.getMissionUserData(mission_ident);
        if (musd != null)
        {
            var misd = musd.getMissionLib();
            // The status becomes Completed. G splits the asteroid, H destroys it, and other types
            // leave it in place.
            musd.status = MissionStatus.Completed;
            if (misd.type== "G")
            {
                SplitOrDestroyAsteroid(adata, false);
            }
            else if (misd.type == "H")
            {
                SplitOrDestroyAsteroid(adata, true);
            }
            
            // The award moves from totalAward to awardReceived and totalAward is zeroed, so a
            // repeated call would add nothing.
            float totalAward = musd.totalAward;
            addMoney(totalAward);

            musd.awardReceived = totalAward;
            musd.totalAward = 0;

            cancelMissionDialog();
            GameControl.control.gameScenario.MakeTrigger(new ScenarioTrigger(GameControl.control.gameScenario, musd.getMissionLib().getMapName(), ScenarioElementEvent.Completed, (TNodeValue)0f));
        
            // If the current level is clear, the level goes up by one before the scene is rebuilt.
            int lvl = GameControl.control.playerData.currentLevel;
            bool isClear = GameControl.control.playerData.CheckIsLevelClear(lvl);

            if (isClear) { lvl++; GameControl.control.playerData.currentLevel = lvl; }

            RedrawAsteroids();
            ShowCurrentLevel();
        }
    }

    public void VideoAdsBtn()
    {
        btnClickSound.GetComponent<AudioSource>().Play();
        // The award is floored for the prompt, so 250.9 shows as "250". VideoAdsResult1 handles
        // the answer.
        var tempDict = new Dictionary<string, string> { { "amount", string.Format("{0:D}", Mathf.FloorToInt(GameControl.control.videoAdsAwardAmount())) } };
        DialogWindowController.CreateWindow(parentCanvas.transform, "[[VideoAds.Request1]]", new string[] { "[[VideoAds.Yes]]", "[[VideoAds.No]]" }, VideoAdsResult1, tempDict);   
    }

    public void PlayVideoAds()
    {
        GameControl.control.showVideoAds(ShowVideoAdsResult);
    }


    public void ShowVideoAdsResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            // Finished pays the award, sets the next ad time one hour ahead, and reports code 1.
            case UnityEngine.Advertisements.ShowResult.Finished:
                Debug.Log("Video completed. User rewarded credits.");
                addMoney(GameControl.control.videoAdsAwardAmount());

                GameControl.control.playerData.nextVideoAdsTime = System.DateTime.Now.AddMinutes(60);
                GameControl.control.sendWebReportVideoAds(1, GameControl.control.playerData.money);
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.Log("Video was skipped.");
                // A skip resets videoAdsAccepted, so the next request asks the second confirmation
                // again. It reports code 2, and the next ad time moves one hour ahead.
                GameControl.control.playerData.videoAdsAccepted = false;
                DialogWindowController.CreateWindow(parentCanvas.transform, "[[VideoAds.AwardSkipped]]", new string[] { "[[VideoAds.Ok3]]" }, VideoAdsAfterAward);

                GameControl.control.playerData.nextVideoAdsTime = System.DateTime.Now.AddMinutes(60);
                GameControl.control.sendWebReportVideoAds(2, GameControl.control.playerData.money);
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.Log("Video failed to show.");
                // A failure shows a notice and reports code 3, and nextVideoAdsTime is left
                // unchanged.
                DialogWindowController.CreateWindow(parentCanvas.transform, "[[VideoAds.AwardBroken]]", new string[] { "[[VideoAds.Ok3]]" }, VideoAdsAfterAward);
                GameControl.control.sendWebReportVideoAds(3, GameControl.control.playerData.money);
                break;
        }
        UpdateVideoAdsIcon();
    }
    
    public bool VideoAdsAfterAward(int n)
    {
      
        // Closing callback for the notice dialogs. It only returns true.
        return true;
    }

    
    public bool VideoAdsResult1(int n)
    {
        btnClickSound.GetComponent<AudioSource>().Play();
        // Only button 1 proceeds. Players who accepted before go straight to the ad, and others
        // get a second confirmation handled by VideoAdsResult2.
        if (n == 1)
        {
            if (GameControl.control.playerData.videoAdsAccepted)
            {
                PlayVideoAds();
            }
            else
            {
                DialogWindowController.CreateWindow(parentCanvas.transform, "[[VideoAds.Request2]]", new string[] { "[[VideoAds.Yes2]]", "[[VideoAds.No2]]" }, VideoAdsResult2);
            }
        }
        else
        { }
        return true;
    }

    public bool VideoAdsResult2(int n)
    {
        btnClickSound.GetComponent<AudioSource>().Play();
        if (n == 1)
        {
            // Acceptance is stored, so later requests skip the second confirmation.
            GameControl.control.playerData.videoAdsAccepted = true;
            PlayVideoAds();
        }
        else
        { }
        return true;
    }
    
    public void PauseMenuBtn()
    {
        // Because forceOpen is false, pressing while the menu is already current returns to
        // Asteroids and hides the pause window. Time.timeScale is not changed here. ContinueBtn
        // and MainMenuBtn set it back to 1.
        ActivatePanel(SLCPanel.Menu, true, false);
    }

    public void ContinueBtn()
    {
        btnClickSound.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        ActivatePanel(SLCPanel.Asteroids, false, true);

    }

    public void MainMenuBtn()
    {
        btnClickSound.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        SwitchScene("StartMenu");
        
    }

    public void ExitGameBtn()
    {
        btnClickSound.GetComponent<AudioSource>().Play();

            Application.Quit();

    }

    public void IntercomUIRequestShow(bool isOpen)
    {
        Debug.Log("Request intercom open on Level Select");

        // Open requests show the intercom panel. Close requests use None, which closes every
        // listed panel and leaves currentPanel at None without resetting the header.
        if (isOpen)
        {
            ActivatePanel(SLCPanel.Intercom, false, true);
        } else
        {
            ActivatePanel(SLCPanel.None, false, true);
        }
    }


    public void ActivatePanel(SLCPanel panel, bool isSound, bool forceOpen)
    {

        Debug.Log("Activate Panel = "+panel);

        // The panels ActivatePanel manages. None is not listed, so it means closing all of them.
        SLCPanel[] arrpn = new SLCPanel[]
        {
        SLCPanel.Asteroids, SLCPanel.Equipment, SLCPanel.GameStore, SLCPanel.Intercom, SLCPanel.Inventory, SLCPanel.SelectMission, SLCPanel.MissionDialog, SLCPanel.Menu 
        };

        if (isSound)
        {
            btnClickSound.GetComponent<AudioSource>().Play();
        }
        
        // Toggle rule: if Inventory is current and Inventory is asked for again without forceOpen,
        // the target becomes Asteroids and Inventory closes.
        if (panel == currentPanel && !forceOpen)
        {
            panel = SLCPanel.Asteroids;
        }

        if (panel == SLCPanel.None)
        {
            foreach (SLCPanel pn in arrpn)
            {
                ClosePanel(pn);
            }
        }
        else
            foreach (SLCPanel pn in arrpn)
            {
                // Every listed panel other than the target is closed on each call, even if it is
                // already closed. MissionDialog has no open case, so targeting it only closes the
                // others.
                if (pn != panel)
                {
                    ClosePanel(pn);
                } else
                {
                    OpenPanel(pn);
                }
            }
        currentPanel = panel;
    }

    protected void OpenPanel(SLCPanel pn)
    {
        // Asteroids only refreshes the header to the stage name, or "???" when the stage has no
        // library entry. MissionDialog and None open nothing.
        switch (pn)
        {
            case SLCPanel.Asteroids:
                int numstage = GameControl.control.playerData.currentStage;
                if(GameControl.control.stages_library[numstage]!=null)
                {
                    setHeaderText(GameControl.control.stages_library[numstage].getName());
                } else
                {
                    setHeaderText("???");
                }
                break;
            case SLCPanel.Menu:
                pauseWindow.SetActive(true);
                break;
            case SLCPanel.Inventory:
                inventoryControlPanel.GetComponent<InventoryControlPanel>().ShowPanel();
                break;
            case SLCPanel.GameStore:
                gameStoreControlPanel.GetComponent<GameStoreControlPanel>().ShowPanel();
                break;
            case SLCPanel.SelectMission:
                missionTreeControlPanel.GetComponent<MissionControlPanel>().ShowPanel();
                break;
            case SLCPanel.Equipment:
                equipmentControlPanel.GetComponent<EquipmentControlPanel>().ShowPanel();
                break;
            case SLCPanel.Intercom:
                intercomPanel.GetComponent<IntercomUIController>().Show(true);
                break;
            default:
                break;
        }
    }

    protected void ClosePanel(SLCPanel pn)
    {
        // Closing Asteroids leaves the asteroid view as it is, and closing MissionDialog hides all
        // four dialogs. Panels opened with ShowPanel are closed by deactivating their objects.
        switch(pn)
        {
            case SLCPanel.Asteroids:
                break;
            case SLCPanel.Menu:
                pauseWindow.SetActive(false);
                break;
            case SLCPanel.Inventory:
                inventoryControlPanel.SetActive(false);
                break;
            case SLCPanel.GameStore:
                gameStoreControlPanel.SetActive(false);
                break;
            case SLCPanel.SelectMission:
                missionTreeControlPanel.SetActive(false);
                break;
            case SLCPanel.Equipment:
                equipmentControlPanel.SetActive(false);
                break;
            case SLCPanel.Intercom:
                intercomPanel.GetComponent<IntercomUIController>().Show(false);
                break;
            case SLCPanel.MissionDialog:
                cancelMissionDialog();
                break;
            default:
                break;
        }
    }

    public void OpenInventoryControlPanel()
    {
        // Each button plays the click sound and toggles its panel, falling back to Asteroids when
        // that panel is already current.
        ActivatePanel(SLCPanel.Inventory, true, false);
    }

    public void OpenGameStoreControlPanel()
    {
        ActivatePanel(SLCPanel.GameStore, true, false);
    }

    public void OpenMissionTreeControlPanel()
    {
        ActivatePanel(SLCPanel.SelectMission, true, false);
    }

    public void OpenEquipmentControlPanel()
    {
        ActivatePanel(SLCPanel.Equipment, true, false);
    }
    
    //INTECOM BEGIN -----------------
    public void OpenIntercomPanel()
    {
        // Goes through the intercom object. It closes the window when the main window is active
        // and opens the contact list otherwise. This method does not show the panel.
        // IntercomUIRequestShow handles show requests from the panel.
        if (intercomPanel != null)
        {
            btnClickSound.GetComponent<AudioSource>().Play();
            if (intercomPanel.GetComponent<IntercomUIController>().IsMainWindowActive())
            {
                GameControl.control.playerData.intercom.CloseWindow();
            } else
            {
                GameControl.control.playerData.intercom.OpenContactList();
            }
        }
    }
    //INTERCOM END ----------------

    public void FBShareBtn()
    {
        // The callback shows errorText in a dialog with one OK button, whatever errorCode is.
        GameControl.control.fbshare.Share(FBShareCallback);
    }

    protected void FBShareCallback (int errorCode, string errorText)
    {
        DialogWindowController.CreateWindow(parentCanvas.transform, errorText, new string[] { "OK"}, null);
    }


}
