/*
 * Loads and holds the static game content read from one XML text resource: asteroids, stages,
 * missions, intercom dialogs and characters. Missions.ReadFromFile clears each dictionary and
 * refills it from the matching XPath node list, in that fixed order. Each data class parses its
 * own node and reports whether the result is valid, and only valid entries are stored. Localized
 * getters pick the "_ru" variant when the current language is "ru" and that text is non-empty.
 * Otherwise they fall back to the default text. CreateGameScenario then registers the intercom,
 * every mission and every dialog with a scenario controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class GameStage {
	public int id;
	public string name;
	public GameStage() {
	}

	public string getName() {
		SmartLocalization.LanguageManager langman = GameControl.control.getLangMan();
		return langman.GetTextValue(this.name);
	}

	/// <summary>
	/// Finds asteroids whose init_stage_id equals this stage's id by scanning
	/// GameControl.control.asteroid_library. It returns their keys, or an empty list if none match.
	/// </summary>
	public List<string> getStageAsteroids() {
		List<string> result = new List<string>();
		foreach(string key in GameControl.control.asteroid_library.Keys) {
			if (GameControl.control.asteroid_library[key].init_stage_id==this.id) {
				result.Add(key);
			}
		}
		return result;
	}

	/// <summary>
	/// setFromPersistent and getPersistent copy only id and name, so these two fields are what a
	/// stage saves and restores.
	/// </summary>
	public void setFromPersistent(PDGameStage pd) {
		id = pd.id;
		name = pd.name;
	}

	public PDGameStage getPersistent() {
		PDGameStage pd = new PDGameStage();
		pd.id = id;
		pd.name = name;
		return pd;
	}
}




public class GameShip {
	public GameShip() {
	}

	public void setFromPersistent(PDGameShip pd) {
	}

	public PDGameShip getPersistent() {
		return new PDGameShip();
	}
}


public class AsteroidData {
	public string ident;
	public string map;
	public string asteroid_name;
	public int type;
	public bool is_starting;
	public float gravity;
	public string icon_name;
	/// <summary>
	/// Turns the comma-separated parts string into trimmed entries. For example, " a, b " gives
	/// ["a", "b"]. A string that is empty or only whitespace gives an empty array. Empty entries
	/// such as the middle one in "a,,b" are kept as "".
	/// </summary>
	public string[] getParts() {
		string[] result;
		string trimmed = this.parts.Trim();
		if (trimmed.Length > 0) {
			result = this.parts.Split(',');
			for (int i=0;i<result.Length;i++) {
				result[i] = result[i].Trim();
			}
		} else {
			result = new string[0];
		}
		return result;
	}
	public string minerals;
	public string parts;

	public Vector2 position;
	public float init_rotation_speed;
	public Vector2 speed;

	public float cost;
	public float award;

	public int mission_type;
	public int mission_nbombs;
	public int init_stage_id;
    public TiledMap tiledMap;
}

public class MissionData : DSXMLReader, IScenarioMember {
    public string ident=string.Empty;
    public string ast_ident=string.Empty;
    public string type=string.Empty;
    public int level;
    public float award;
    public string map=string.Empty;
    public string name=string.Empty;
    public string name_ru=string.Empty;
    public GameScenarioController parentScenario;
    protected Dictionary<string, TNodeValue> scenarioVariables;
    public string client=string.Empty;

    public MissionData() {
        this.scenarioVariables = new Dictionary<string, TNodeValue>();
    }

    public string getAsteroidOwner() {
        if (GameControl.control.getCurrentLanguage() == "ru") return "Найбиру";
        return "Naibiru";
    }

    public string getMissionName() {
        if (GameControl.control.getCurrentLanguage() == "ru" && name_ru.Length > 0) return name_ru;
        else return name;
    }

    /// <summary>
    /// Reads each attribute with a default for missing values and returns isValid. The result
    /// decides whether Missions stores the entry.
    /// </summary>
    public bool ReadFromXmlNode(XmlNode xn) {
        ident = base.getXMLAttrString(xn, "ident", string.Empty);
        ast_ident = base.getXMLAttrString(xn, "ast_ident", string.Empty);
        type = base.getXMLAttrString(xn, "type", string.Empty);
        level = base.getXMLAttrInt(xn, "level", 0);
        award = base.getXMLAttrFloat(xn, "award", 0);
        map = base.getXMLAttrString(xn, "map", string.Empty);
        name = base.getXMLAttrString(xn, "name", string.Empty);
        name_ru = base.getXMLAttrString(xn, "name_ru", string.Empty);
        client = base.getXMLAttrString(xn, "client", string.Empty);
        return this.isValid();
    }

    /// <summary>
    /// A mission counts as valid only if ident, ast_ident, type and map are all non-empty and
    /// ast_ident names an asteroid already held in GameControl.control.asteroid_library.
    /// </summary>
    public bool isValid() {
        return ident.Length > 0 && ast_ident.Length > 0 && GameControl.control.asteroid_library.ContainsKey(ast_ident) && type.Length > 0 && map.Length > 0;
    }

    /// <summary>
    /// The map name is derived from ident, not from the map attribute. For example, ident "m1"
    /// gives "m1_mission".
    /// </summary>
    public string getMapName() {
        return ident + "_mission";
    }

    public void AttachScenario(BaseScenarioController sc) {
        // The cast requires the attached controller to be a GameScenarioController. Any other
        // BaseScenarioController type throws InvalidCastException.
        this.parentScenario = (GameScenarioController)sc;
    }

    public void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data) {

    }

    public TNodeValue SetScenarioVariable(string vname, TNodeValue v) {
        this.scenarioVariables[vname] = v;
        return v;
    }

    /// <summary>
    /// An unknown variable is created as float 0 and stored, so later reads and writes use that
    /// same object.
    /// </summary>
    public TNodeValue GetScenarioVariable(string vname) {
        if (! scenarioVariables.ContainsKey(vname)) {
            scenarioVariables[vname] = new TNodeValue();
            scenarioVariables[vname].SetFloat(0);
        }
        return scenarioVariables[vname];
    }

    public TNodeValue CustomFunctionCall(TNodeDynamic dyn) {
        // The float 0 is returned through a conversion from float to TNodeValue, so every custom
        // function call yields zero.
        return 0f;
    }
}

public class DialogData : DSXMLReader {

    public string ident=string.Empty;
    public string mission_id=string.Empty;
    public string person=string.Empty;
    public string eventName=string.Empty; // опциональное событие (типа "мы пролетели половину пути")
    public string condition=string.Empty; // опциональное условие, определяется в скрипте миссии
    public float delay; // задержка выставлена нами вручную после достижения события/условия
    public DialogMessageActuality actuality = DialogMessageActuality.BeforeMission;

    public List<string> triggers; // события, который будут запускаться подряд (запись в журнал, диалоги и т.п.)

    public string question=string.Empty;
    public string question_ru=string.Empty;
    public string answer=string.Empty;
    public string answer_ru=string.Empty;

    static Dictionary<string, int> cn;

    /// <summary>
    /// triggers is created here so the list is never null, even before ReadFromXmlNode replaces it.
    /// </summary>
    public DialogData() {
        triggers = new List<string>();
    }

    public bool ReadFromXmlNode(XmlNode xn) {
        ident = base.getXMLAttrString(xn, "ident", string.Empty);
        mission_id = base.getXMLAttrString(xn, "mission_id", string.Empty);
        person = base.getXMLAttrString(xn, "person", string.Empty);
        eventName = base.getXMLAttrString(xn, "event", string.Empty);
        condition = base.getXMLAttrString(xn, "condition", string.Empty);
        delay = base.getXMLAttrFloat(xn, "delay", 0f);
        question = base.getXMLCData(xn, "question", string.Empty);
        question_ru = base.getXMLCData(xn, "question_ru", string.Empty);
        answer = base.getXMLCData(xn, "answer", string.Empty);
        answer_ru = base.getXMLCData(xn, "answer_ru", string.Empty);

        // An attribute that is missing or unrecognised falls back to BeforeMission, which is the
        // field's initial value.
        switch (base.getXMLAttrString(xn, "actuality", string.Empty)) {
            case "global": actuality = DialogMessageActuality.Global; break;
            case "before_mission": actuality = DialogMessageActuality.BeforeMission; break;
            case "in_mission": actuality = DialogMessageActuality.InMission; break;
            case "moment": actuality = DialogMessageActuality.Moment; break;
            case "before_next": actuality = DialogMessageActuality.BeforeNext; break;

            default: actuality = DialogMessageActuality.BeforeMission; break;
        }

        string[] delimiter = { "||" };
        // Lists in these attributes are separated by "||", and empty pieces are dropped.
        string[] triggerList = base.getXMLAttrString(xn, "trigger", string.Empty).Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
        triggers = new List<string>(triggerList);
        string[] addList = base.getXMLAttrString(xn, "add_dialogs", string.Empty).Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
        string[] removeList = base.getXMLAttrString(xn, "remove_dialogs", string.Empty).Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
        // add_dialogs and remove_dialogs become script strings appended after the plain triggers,
        // adds first. For example, trigger="a||b" with add_dialogs="d1" gives ["a", "b",
        // "Intercom.add(\"d1\")"].
        for (int i=0;i<addList.Length;i++) {
            triggers.Add("Intercom.add(\""+addList[i]+"\")");
        }
        for (int i=0;i<removeList.Length;i++) {
            triggers.Add("Intercom.remove(\""+removeList[i]+"\")");
        }

        return isValid();
    }

    public bool isValid() {
        return ident.Length > 0;
    }

    /// <summary>
    /// Like getAnswer, this uses the Russian text only when the language is "ru" and that text is
    /// non-empty. Otherwise it returns the default text.
    /// </summary>
    public string getQuestion() {
        if (GameControl.control.getCurrentLanguage() == "ru") {
            if (question_ru.Length > 0) {
                return question_ru;
            } else {
                return question;
            }
        } else {
            return question;
        }
    }

    public string getAnswer() {
        if (GameControl.control.getCurrentLanguage() == "ru") {
            if (answer_ru.Length > 0) {
                return answer_ru;
            } else {
                return answer;
            }
        } else {
            return answer;
        }
    }
}

public class CharacterData : DSXMLReader {
    public string ident=string.Empty;
    public string name=string.Empty;
    public string name_ru=string.Empty;
    public string position=string.Empty;
    public string position_ru=string.Empty;
    public string icon=string.Empty;

    public CharacterData() {
    }

    /// <summary>
    /// Looks up the icon by sprite name in the faces library and returns null when no sprite has
    /// that name.
    /// </summary>
    public Sprite getSprite() {
        Dictionary<string,Sprite> faces = GameControl.control.missions.getFacesLibrary();
        return (faces.ContainsKey(icon)) ? faces[icon] : null;
    }

    public string getName() {
        string result=string.Empty;
        if (GameControl.control.getCurrentLanguage()=="ru") {
            if (name_ru.Length>0) result = name_ru; else result = name;
        } else {
            result = name;
        }
        return result;
    }

    public string getPosition() {
        string result=string.Empty;
        if (GameControl.control.getCurrentLanguage()=="ru") {
            if (position_ru.Length>0) result = position_ru; else result = position;
        } else {
            result = position;
        }
        return result;
    }

    public bool ReadFromXmlNode(XmlNode xn) {
        ident = base.getXMLAttrString(xn, "ident", string.Empty);
        name = base.getXMLAttrString(xn, "name", string.Empty);
        name_ru = base.getXMLAttrString(xn, "name_ru", string.Empty);
        position = base.getXMLAttrString(xn, "position", string.Empty);
        position_ru = base.getXMLAttrString(xn, "position_ru", string.Empty);
        icon = base.getXMLAttrString(xn, "icon", string.Empty);

        return isValid();
    }
    public bool isValid() {
        return ident.Length > 0;
    }
}


/// <summary>
/// Owns the content dictionaries. The getters return the live dictionaries, so callers see and can
/// change the stored entries.
/// </summary>
public class Missions {
	Dictionary<string,AsteroidData> asteroid_library;
	Dictionary<int,GameStage> stages_library;
	Dictionary<string,MissionData> missions_library;

	Dictionary<string,DialogData> dialogs_library;
	Dictionary<string,CharacterData> characters_library;
	Dictionary<string,Sprite> faces_library;

	public Missions() {
		this.asteroid_library = new Dictionary<string,AsteroidData>();
		this.stages_library = new Dictionary<int,GameStage>();
		this.missions_library = new Dictionary<string,MissionData>();

		this.dialogs_library = new Dictionary<string,DialogData>();
		this.characters_library = new Dictionary<string,CharacterData>();
        this.faces_library = new Dictionary<string, Sprite>();

        // Faces are keyed by sprite name. Null entries are skipped, and when names repeat, the
        // first sprite in prefab_gfx wins.
        foreach(Sprite f in GameControl.control.prefab_gfx) {
            if (f != null && (! faces_library.ContainsKey(f.name))) {
                faces_library.Add(f.name, f);
            }
        }
	}
	
	public Dictionary<string,AsteroidData> getAsteroidLibrary() {
		return this.asteroid_library;
	}
	public Dictionary<int,GameStage> getStagesLibrary() {
		return this.stages_library;
	}
	public Dictionary<string,MissionData> getMissionsLibrary() {
		return this.missions_library;
	}

	public Dictionary<string,DialogData> getDialogsLibrary() {
        return this.dialogs_library;
	}
	public Dictionary<string,CharacterData> getCharactersLibrary() {
        return this.characters_library;
	}

    public Dictionary<string, Sprite> getFacesLibrary() {
        return this.faces_library;
    }

	/// <summary>
	/// Replaces all five libraries from the named text resource. When the resource comes back null,
	/// no library is cleared and the previous content stays.
	/// </summary>
	public void ReadFromFile(string logicFile) {
        string missionsFile = GameControl.control.ReadTextResource(logicFile);
        if (missionsFile!=null) {
            XmlDocument xd = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced by
            // the XML.
            xd.XmlResolver = null;
            xd.LoadXml(missionsFile);

            this.asteroid_library.Clear();
            XmlNodeList asteroidNodes = xd.DocumentElement.SelectNodes("//asteroids/asteroid");
            for(int i=0;i<asteroidNodes.Count;i++) {
                XmlNode xn = asteroidNodes[i];
                AsteroidData ad = new AsteroidData();
                ad.ident = xn.Attributes["ident"].Value;
                ad.map = ad.ident;
                ad.tiledMap = null;


                // Invalid asteroid fields are replaced with defaults, and the field names are
                // collected here for a single log line per asteroid.
                List<string> errs = new List<string>();
                ad.asteroid_name = xn.Attributes["asteroid_name"].Value;
                if (ad.asteroid_name.Length < 2) {
                    ad.asteroid_name = "?Unknown?";
                    errs.Add("asteroid_name");
                }
                // Integers use the current culture, while the floats below use the invariant
                // culture, so "0.5" parses whatever the device locale is.
                if (! int.TryParse(xn.Attributes["type"].Value, out ad.type)) {
                    ad.type = 1;
                    errs.Add("type");
                }
                if (! int.TryParse(xn.Attributes["stage_id"].Value, out ad.init_stage_id)) {
                    ad.init_stage_id = 0;
                    errs.Add("stage_id");
                }
                // For example, a gravity of "abc" fails to parse, so gravity becomes 0.01 and
                // "gravity" is added to the logged errors.
                if (! float.TryParse(xn.Attributes["gravity"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out ad.gravity)) {
                    ad.gravity = 0.01f;
                    errs.Add("gravity");
                }
                ad.icon_name =  xn.Attributes["icon_name"].Value;
                if (ad.icon_name.Length < 2) {
                    ad.icon_name = "?Unknown?";
                    errs.Add("icon_name");
                }
                ad.parts = xn.Attributes["parts"].Value;
                // A short parts string is treated as an error only for types above 1. For type 1
                // the value is kept as read.
                if (ad.parts.Length < 2 && ad.type>1) {
                    ad.parts = string.Empty;
                    errs.Add("parts");
                }

                ad.position = GameControl.control.TryParseVector2(xn.Attributes["position"].Value);
                if (! float.TryParse(xn.Attributes["rotation_speed"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out ad.init_rotation_speed)) {
                    ad.init_rotation_speed = 0f;
                    // is_starting is not assigned anywhere in this loop, so it keeps its default
                    // of false when this check runs.
                    if (ad.is_starting) errs.Add("rotation_speed");
                }
                // Speed is scaled down by 1000, so a parsed component of 5 is stored as 0.005.
                ad.speed = GameControl.control.TryParseVector2(xn.Attributes["speed"].Value) / 1000f;
                if (errs.Count>0) {
                    Debug.Log("Error in asteroid '"+ad.ident+"' definition: "+string.Join(", ", errs.ToArray()));
                }

                // Dictionary.Add throws ArgumentException on a duplicate key, so asteroid idents
                // must be unique. The same holds for stage ids, including every stage whose id
                // falls back to 0, and for mission, dialog and character idents.
                this.asteroid_library.Add(ad.ident, ad);
            }

            this.stages_library.Clear();
            XmlNodeList stageNodes = xd.DocumentElement.SelectNodes("//stages/stage");
            for(int i=0;i<stageNodes.Count;i++) {
                XmlNode xn = stageNodes[i];
                GameStage st = new GameStage();
                st.name =  xn.Attributes["name"].Value;
                if (! int.TryParse(xn.Attributes["id"].Value, out st.id)) {
                    st.id = 0;
                }

                this.stages_library.Add(st.id, st);
            }

            this.missions_library.Clear();
            XmlNodeList missionNodes = xd.DocumentElement.SelectNodes("//missions/mission");
            for(int i=0;i<missionNodes.Count;i++) {
                XmlNode xn = missionNodes[i];
                MissionData md = new MissionData();
                // Only missions that pass isValid are stored. Invalid ones are dropped without a
                // log message.
                if (md.ReadFromXmlNode(xn)) {
                    this.missions_library.Add(md.ident, md);
                }
            }


            this.dialogs_library.Clear();
            XmlNodeList dialogNodes = xd.DocumentElement.SelectNodes("//dialogs/dialog");
            for(int i=0;i<dialogNodes.Count;i++) {
                XmlNode xn = dialogNodes[i];
                DialogData dd = new DialogData();
                // Dialogs need only a non-empty ident to be stored.
                if (dd.ReadFromXmlNode(xn)) {
                    this.dialogs_library.Add(dd.ident, dd);
                }
            }


            this.characters_library.Clear();
            XmlNodeList characterNodes = xd.DocumentElement.SelectNodes("//characters/character");
            for(int i=0;i<characterNodes.Count;i++) {
                XmlNode xn = characterNodes[i];
                CharacterData cd = new CharacterData();
                if (cd.ReadFromXmlNode(xn)) {
                    this.characters_library.Add(cd.ident, cd);
                }
            }
        
        }
	}

    /// <summary>
    /// Registers the player's intercom first, then every mission. Each dialog is then turned into a
    /// scenario element bound to that same intercom.
    /// </summary>
    public void CreateGameScenario(GameScenarioController gsc) {
        gsc.AddObject(GameControl.control.playerData.intercom);
        foreach(string k in missions_library.Keys) {
            MissionData md = missions_library[k];
            gsc.AddObject(md);
        }
        foreach(string k in dialogs_library.Keys) {
            DialogData dd = dialogs_library[k];
            gsc.CreateElementFromDialog(dd,GameControl.control.playerData.intercom);
        }
    }
}
