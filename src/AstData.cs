/*
 * Holds one asteroid's per-player state (position, velocity, rotation, bomb count, activation and
 * destruction flags), while read-only properties forward to a shared library record found by
 * ident. The library record is looked up the first time any forwarding property is read and then
 * cached, so ident must be set before that first read. setFromPersistent and getPersistent copy
 * the mutable fields to and from the serializable PDAstData, and getTypeName and makeOrder turn
 * library numbers into localized text.
 */
using UnityEngine;

public class AstData
{
    public string ident;
    public Vector2 coords;
    public Vector2 speed;
    public float rotation;
    public float rotation_speed;
    public bool is_destroyed;
    public int n_bombs_activated;
    public float time_to_boom;
    public int stage_id = 1;
    public bool is_active;
    public int levelPlayedCounter;
    public bool is_locked;
    public AfterMissionSequenceType afterMissionSeqType;

    /// <summary>
    /// Cache for the library record. It stays null until getLib first resolves it, and a later
    /// change to ident does not refresh it.
    /// </summary>
    protected AsteroidData libAsteroid;

    public AstData()
    {
    }

    public string map
    {
        get { return libAst.map; }
    }

    public string icon_name
    {
        get { return libAst.icon_name; }
    }

    public string asteroid_name
    {
        get { return libAst.asteroid_name; }
    }

    public int type
    {
        get { return libAst.type; }
    }

    public float gravity
    {
        get { return libAst.gravity; }
    }

    public string minerals
    {
        get { return libAst.minerals; }
    }

    public string parts
    {
        get { return libAst.parts; }
    }

    public float cost
    {
        get { return libAst.cost; }
    }

    public float award
    {
        get { return libAst.award; }
    }

    public int mission_type
    {
        get { return libAst.mission_type; }
    }

    public int mission_nbombs
    {
        get { return libAst.mission_nbombs; }
    }

    public float init_rotation_speed
    {
        get { return libAst.init_rotation_speed; }
    }

    /// <summary>
    /// The init_* values come from the library's position, speed and rotation speed, and
    /// PlayerData.ResetUserData uses them to seed coords, speed and rotation_speed for a new game.
    /// </summary>
    public Vector2 init_position
    {
        get { return libAst.position; }
    }

    public Vector2 init_speed
    {
        get { return libAst.speed; }
    }

    /// <summary>
    /// Every forwarding property goes through this getter, so each one can trigger the lazy library
    /// lookup.
    /// </summary>
    protected AsteroidData libAst
    {
        get
        {
            return getLib();
        }
    }

    /// <summary>
    /// Looks up the record only while the cache is null. If the lookup yields null, nothing is
    /// cached, and the next access looks it up again.
    /// </summary>
    protected AsteroidData getLib()
    {
        if (libAsteroid == null)
        {
            libAsteroid = GameControl.control.asteroid_library[ident];
        }
        return libAsteroid;
    }

    public string[] getParts()
    {
        return libAst.getParts();
    }

    /// <summary>
    /// Maps type 1 to 4 onto localization keys and any other value onto the Unknown key. For
    /// example, type 3 gives "AstType.Large", which the language manager resolves to display text.
    /// </summary>
    public string getTypeName()
    {
        string _key = string.Empty;
        switch (type)
        {
            case 1: _key = "AstType.Small"; break;
            case 2: _key = "AstType.Medium"; break;
            case 3: _key = "AstType.Large"; break;
            case 4: _key = "AstType.DwarfPlanet"; break;
            default: _key = "AstType.Unknown"; break;
        }

        SmartLocalization.LanguageManager lcm = GameControl.control.getLangMan();

        return lcm.GetTextValue(_key);
    }

    public string makeOrder()
    {
        SmartLocalization.LanguageManager lcm = GameControl.control.getLangMan();
        string order = string.Empty;
        string _key = string.Empty;

        // mission_type picks the key family, and a positive mission_nbombs picks the "N" variant
        // of that family. Any value other than 1, 2 or 3 falls to "Orders.Unknown".
        switch (mission_type)
        {
            case 1: // destroy
                _key = (mission_nbombs > 0) ? "Orders.DestroyN" : "Orders.Destroy"; break;
            case 2: // split
                _key = (mission_nbombs > 0) ? "Orders.SplitN" : "Orders.Split"; break;
            case 3:
                _key = (mission_nbombs > 0) ? "Orders.SplitOrDestroyN" : "Orders.SplitOrDestroy"; break;
            default:
                _key = "Orders.Unknown"; break;
        }

        // The bomb count is put in place of every "%s" in the localized text. For example,
        // mission_type 2 with 3 bombs reads "Orders.SplitN" and replaces "%s" with "3".
        if (mission_nbombs > 0)
        {
            order = lcm.GetTextValue(_key).Replace("%s", mission_nbombs.ToString());
        }
        else
        {
            order = lcm.GetTextValue(_key);
        }

        return order;
    }

    // persistent setter (load game)
    public void setFromPersistent(PDAstData pd)
    {
        // This copies only saved state. The cached library record is left as it is, so it should
        // not already be resolved for a different ident.
        ident = pd.ident;
        coords = new Vector2(pd.coords.x, pd.coords.y);
        speed = new Vector2(pd.speed.x, pd.speed.y);
        rotation = pd.rotation;
        rotation_speed = pd.rotation_speed;
        is_destroyed = pd.is_destroyed;
        n_bombs_activated = pd.n_bombs_activated;
        time_to_boom = pd.time_to_boom;
        stage_id = pd.stage_id;
        is_active = pd.is_active;
        levelPlayedCounter = pd.levelPlayedCounter;
        afterMissionSeqType = pd.afterMissionSeqType;
    }

    // persistent getter (save game)
    public PDAstData getPersistent()
    {
        // Builds a fresh PDAstData with new Vector2s copies of coords and speed. The PDAstData
        // fields is_explored, mission_final_income and successPlayedTime are not set here and keep
        // their defaults.
        return new PDAstData() { ident = ident, coords = new Vector2s(coords.x, coords.y), speed = new Vector2s(speed.x, speed.y), rotation = rotation, rotation_speed = rotation_speed, is_destroyed = is_destroyed, n_bombs_activated = n_bombs_activated, time_to_boom = time_to_boom, stage_id = stage_id, is_active = is_active, levelPlayedCounter = levelPlayedCounter, afterMissionSeqType = afterMissionSeqType };
    }
}
