/*
 * The whole player state: level, money, stages, the asteroid list, mission progress keyed by
 * mission ident, inventory and intercom. ResetUserData builds a new game from the stage, asteroid,
 * mission and item libraries, and setFromPersistent and getPersistent convert everything to and
 * from PersistentData. Mission queries go through _getTopMissions, which keeps one unfinished
 * mission per asteroid. asteroids and stages stay null until ResetUserData or setFromPersistent
 * has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// getPersistent always writes this constant, whatever persistentVersion holds after a load.
    /// </summary>
    public const string currentPersistentVersion = "v3.2";
    
    public string persistentVersion;
    public int currentLevel;
    public float money;
    public bool videoAdsAccepted;
    public DateTime nextVideoAdsTime;
    public int currentStage;
    public List<GameStage> stages;
    public List<AstData> asteroids;
    public Dictionary<string, MissionUserData> missionsUserData;
    public string currentFollowObjectIdent;
    public PlayerInventory inventory;
    public Intercom intercom;

    /// <summary>
    /// Only inventory, intercom and the mission map are created here, and the first two keep living
    /// across resets and loads.
    /// </summary>
    public PlayerData()
    {
        inventory = new PlayerInventory();
        intercom = new Intercom();
        missionsUserData = new Dictionary<string, MissionUserData>();
    }

    /// <summary>
    /// For each asteroid it keeps the lowest-level mission that is below Completed in enum order,
    /// is no more than three levels above currentLevel, and has a library entry. For example, with
    /// currentLevel 2 and New missions at levels 3 and 5 on one asteroid, both qualify and level 3
    /// is kept.
    /// </summary>
    protected Dictionary<string, MissionUserData> _getTopMissions()
    {
        Dictionary<string, MissionUserData> missions = new Dictionary<string, MissionUserData>();
        foreach (MissionUserData mud in missionsUserData.Values)
        {
            MissionData missionLib = mud.getMissionLib();
            if (missionLib != null)
            {
                string astident = missionLib.ast_ident;
                if (missionLib.level <= (currentLevel+3) && mud.status < MissionStatus.Completed)
                {
                    if (missions.ContainsKey(astident))
                    {
                        // Only a strictly lower level replaces the stored one, so on a tie the
                        // first mission in enumeration order stays.
                        if (missions[astident].getMissionLib().level > missionLib.level)
                        {
                            missions[astident] = mud;
                        }
                    }
                    else
                    {
                        missions.Add(astident, mud);
                    }
                }
            }
        }
        return missions;
    }

    public List<string> getAvailableMissionsAtStage(int stageNum)
    {
        // The result depends only on _getTopMissions, giving one mission ident per asteroid that
        // has a qualifying mission.
        List<string> ll = new List<string>();
        Dictionary<string, MissionUserData> missions = _getTopMissions();
        foreach (MissionUserData mud in missions.Values)
        {
            ll.Add(mud.ident);
        }
        return ll;
    }

    public int[] getUserAsteroidsFromStage(int stageNum)
    {
        Dictionary<string, MissionUserData> missions = _getTopMissions();
        List<int> ll = new List<int>();

        // Returns positions in the asteroids list, not idents. If two entries share an ident, both
        // positions are included.
        for(int i = 0;i < asteroids.Count;i++)
        {
            string astIdent = asteroids[i].ident;
            if (missions.ContainsKey(astIdent))
            {
                ll.Add(i);
            }
        }
        
        return ll.ToArray();
    }

    public MissionUserData getMissionUserData(string ident)
    {
        if (missionsUserData.ContainsKey(ident))
        {
            return missionsUserData[ident];
        }

        return null;
    }

    public bool CheckIsLevelClear(int level)
    {
        // Any library mission at this level without a Completed record makes the result false. A
        // level with no missions counts as clear.
        Dictionary<string, MissionData> lib = GameControl.control.missions.getMissionsLibrary();
        foreach (string ident in lib.Keys)
        {
            if (lib[ident].level == level)
            {
                MissionUserData mud = getMissionUserData(ident);
                if(mud != null && mud.status == MissionStatus.Completed)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }

    public AstData addAsteroidToUser(string ident)
    {
        // Reuses an existing entry with this ident. A new entry gets only its ident and default
        // stage_id 1, and its coordinates and speed are not seeded from the library.
        AstData ast = FindAsteroidByName(ident);
        if (ast == null)
        {
            ast = new AstData();
            ast.ident = ident;
            asteroids.Add(ast);
        }
        else
        {
            // do not refresh stage id (stage always set on creation)
            ast.ident = ident;
        }
        return ast;
    }

    public AstData FindAsteroidByName(string name)
    {
        // Linear scan that returns the first entry with a matching ident, or null.
        for (int i = 0; i < asteroids.Count; i++)
        {
            if (asteroids[i].ident == name)
            {
                return asteroids[i];
            }
        }
        return null;
    }

    public void ResetUserData()
    {
        Debug.Log("User Data Reset!");
        // Replaces the collections instead of clearing them, so references to the old lists are
        // left with the previous game.
        asteroids = new List<AstData>();
        stages = new List<GameStage>();
        missionsUserData = new Dictionary<string, MissionUserData>();
        currentStage = 1;
        currentLevel = 1;
        persistentVersion = currentPersistentVersion;

        /* добавляем игровые этапы */
        foreach (int stid in GameControl.control.stages_library.Keys)
        {
            GameStage st = GameControl.control.stages_library[stid];
            List<string> stageAstl = st.getStageAsteroids();
            for (int i = 0; i < stageAstl.Count; i++)
            {
                // Asteroids without a library record are skipped.
                if(GameControl.control.asteroid_library[stageAstl[i]]!=null)
                {
                    AstData ast = new AstData();
                    ast.ident = stageAstl[i];
                    ast.stage_id = stid;
                    // Reading init_position here triggers the lazy library lookup, so ident has to
                    // be assigned first, as it is just above.
                    ast.coords = ast.init_position;
                    ast.speed = ast.init_speed;
                    ast.rotation_speed = ast.init_rotation_speed;
                    ast.rotation = 0;
                    ast.is_destroyed = false;
                    // time_to_boom starts at -100 and the bomb count at 0 for every new asteroid.
                    ast.time_to_boom = -100;
                    ast.n_bombs_activated = 0;
                    ast.is_active = GameControl.control.asteroid_library[stageAstl[i]].is_starting;
                    asteroids.Add(ast);
                }                
            }
        }

        string startFollowObjectIdent = "level1-1small";

        /* заносим миссии */
        Dictionary<string, MissionData> lib = GameControl.control.missions.getMissionsLibrary();
        // Every library mission gets a New record with zero awards, time and tries. Dictionary.Add
        // throws if two records share an ident.
        foreach( string ident in lib.Keys)
        {
            MissionUserData mud = new MissionUserData();
            mud.ident = lib[ident].ident;
            mud.status = MissionStatus.New;
            mud.awardReceived = 0;
            mud.timeConsumed = 0;
            mud.subtasksDone = new List<string>();
            mud.triesCounter = 0;            
            missionsUserData.Add(mud.ident, mud);
        }

        money = 250;
        videoAdsAccepted = false;
        nextVideoAdsTime = DateTime.MinValue;
        currentFollowObjectIdent = startFollowObjectIdent;

        /* набор 1 Стартовый */
        inventory.Reset();
        inventory.capacity = 30;

        // Cells get: 0 nuclear-miner, 1 light-lamp, 2 energycell-1, 3 fuelcell-1. AddItem returns
        // 0 when an item cannot be added, and that 0 would be stored in its cell.
        int[] panel = new int[4];
        panel[1] = inventory.AddItem("light-lamp", 1, InvItemPlace.Inventory);
        panel[0] = inventory.AddItem("nuclear-miner", 1, InvItemPlace.Inventory);
        inventory.AddItem("tiny-battery-mk1", 1, InvItemPlace.Inventory);
        inventory.AddItem("fuel-tank", 1, InvItemPlace.Inventory);
        inventory.AddItem("small-cargo-bay", 1, InvItemPlace.Inventory);
        inventory.AddItem("laser-cannon", 1, InvItemPlace.Inventory);
        panel[3] = inventory.AddItem("fuelcell-1", 10, InvItemPlace.Inventory);
        inventory.AddItem("fuelcell-2", 5, InvItemPlace.Inventory);        
        panel[2] = inventory.AddItem("energycell-1", 5, InvItemPlace.Inventory);
        inventory.AddItem("proton-engine", 1, InvItemPlace.Inventory);
        inventory.setPanel(panel);

        intercom.Reset();
        intercom.RecountStats();
    }

    /// <summary>
    /// Rebuilds stages, asteroids and missions as new collections. A null mission list is allowed
    /// and leaves the map empty, while duplicate mission idents make Dictionary.Add throw.
    /// </summary>
    public void setFromPersistent(PersistentData pd)
    {
        persistentVersion = pd.persistentVersion;
        currentLevel = pd.currentLevel;
        money = pd.money;
        videoAdsAccepted = pd.videoAdsAccepted;
        nextVideoAdsTime = pd.nextVideoAdsTime;
        currentStage = pd.currentStage;
        stages = new List<GameStage>();
        foreach (PDGameStage gs in pd.stages)
        {
            GameStage nst = new GameStage();
            nst.setFromPersistent(gs);
            stages.Add(nst);
        }
        asteroids = new List<AstData>();
        foreach (PDAstData pda in pd.asteroids)
        {
            AstData ast = new AstData();
            ast.setFromPersistent(pda);
            asteroids.Add(ast);
        }
        missionsUserData = new Dictionary<string, MissionUserData>();
        if(pd.missionsUserData!=null)
        {
            foreach (PDMissionUserData mud in pd.missionsUserData)
            {
                MissionUserData musd = new MissionUserData();
                musd.setFromPersistent(mud);
                missionsUserData.Add(musd.ident, musd);
            }
        }

        // Inventory and intercom are refilled in place, so handlers already attached to
        // inventory.OnChange stay attached.
        inventory.setFromPersistent(pd.inventory);
        intercom.setFromPersistent(pd.intercom);
        currentFollowObjectIdent = pd.currentFollowObjectIdent;
    }

    /// <summary>
    /// The mission dictionary is flattened to a list here, and setFromPersistent rebuilds the keys
    /// from each record's ident.
    /// </summary>
    public PersistentData getPersistent()
    {
        PersistentData pd = new PersistentData();
        pd.persistentVersion = currentPersistentVersion;
        pd.currentLevel = currentLevel;
        pd.money = money;
        pd.videoAdsAccepted = videoAdsAccepted;
        pd.nextVideoAdsTime = nextVideoAdsTime;
        pd.currentStage = currentStage;
        pd.stages = new List<PDGameStage>();
        foreach (GameStage gs in stages)
        {
            pd.stages.Add(gs.getPersistent());
        }
        pd.asteroids = new List<PDAstData>();
        foreach (AstData ast in asteroids)
        {
            pd.asteroids.Add(ast.getPersistent());
        }
        pd.currentFollowObjectIdent = currentFollowObjectIdent;
        pd.missionsUserData = new List<PDMissionUserData>();
        foreach (MissionUserData mud in missionsUserData.Values)
        {
            pd.missionsUserData.Add(mud.getPersistent());
        }
        
        pd.inventory = inventory.getPersistent();
        pd.intercom = intercom.getPersistent();
        
        return pd;        
    }

}
