/*
 * Serializable save-game records. PersistentData is the root and holds player fields plus lists
 * and dictionaries of the PD* classes, each carrying the plain fields that the live game objects
 * copy in and out. Vector2s holds x and y as two plain floats for saved coordinates and speeds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PersistentData
{
    public string persistentVersion;
    public int currentLevel;
    public float money;
    public bool videoAdsAccepted;
    public DateTime nextVideoAdsTime;
    public int currentStage;
    /// <summary>
    /// Rebuilt into GameStage objects on load. PlayerData.setFromPersistent iterates this list and
    /// the asteroids list without a null check, so both must be present.
    /// </summary>
    public List<PDGameStage> stages;
    public int currentShip;
    public List<PDGameShip> ships;
    public List<PDAstData> asteroids;
    public List<PDMissionUserData> missionsUserData;
    public string currentFollowObjectIdent;
    public PDPlayerInventory inventory;
    public PDIntercom intercom;

    public PersistentData()
    {
    }

}

[Serializable]
public class PDPlayerInventory
{
    /// <summary>
    /// The next item id to hand out, saved so that ids created after a load do not collide with
    /// loaded ones.
    /// </summary>
    public int autoIncrement;
    public int capacity;
    /// <summary>
    /// items is keyed by inventory item id, and panel maps a panel cell index to an item id.
    /// </summary>
    public Dictionary<int, PDInvItem> items;
    public Dictionary<int, int> panel;    

    public PDPlayerInventory()
    {
    }
}

[Serializable]
public class PDInvItem
{
    public string libIdent;
    public int amount;
    public bool toggledOn;
    public int upgradeLevel;
    public InvItemPlace place;

    public PDInvItem()
    {
    }
}

[Serializable]
public class PDGameStage
{
    public int id;
    public string name;

    public PDGameStage()
    {
    }

}

[Serializable]
public class PDGameShip
{
    public PDGameShip()
    {
    }

}

[Serializable]
public class Vector2s
{
    public float x;
    public float y;

    /// <summary>
    /// There is no parameterless constructor, so each instance is built with both components.
    /// </summary>
    public Vector2s(float x2, float y2)
    {
        x = x2;
        y = y2;
    }
}

[Serializable]
public class PDAstData
{
    public string ident;
    /// <summary>
    /// Defaults to 1, the same default AstData uses.
    /// </summary>
    public int stage_id = 1;
    public Vector2s coords;
    public Vector2s speed;
    public float rotation;
    public float rotation_speed;
    public bool is_explored;
    public bool is_destroyed;
    public int n_bombs_activated;
    public float mission_final_income;
    public float time_to_boom;
    public bool is_active;
    /// <summary>
    /// The fields after this one up to the class end are not written or read by AstData's copy
    /// methods.
    /// </summary>
    public AfterMissionSequenceType afterMissionSeqType;

    public float successPlayedTime;
    public int levelPlayedCounter;

}

[Serializable]
public class PDMissionUserData
{
    public string ident;
    public MissionStatus status;
    public float totalAward;
    public float awardReceived;
    public float timeConsumed;
    public int triesCounter;
    public List<string> subtasksDone;

    public PDMissionUserData()
    {
    }

}

[Serializable]
public class PDIntercom
{
    public int autoIncrement;
    public Dictionary<int, PDIntercomMessage> messages;

    public PDIntercom()
    {
    }
}

[Serializable]
public class PDIntercomMessage
{
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string message_id = string.Empty;
    public DateTime insert_dt;
    public DateTime received_dt;
    public DateTime read_dt;
    public bool is_read;
    public bool is_question;
    public float receivingTimer;

    public PDIntercomMessage()
    {
    }
}
