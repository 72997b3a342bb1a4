/*
 * Loads a Tiled map from a .tmx text resource into flat lists. ReadFromFile reads the root size
 * and custom properties, loads every referenced tileset through GameControl, then turns each
 * nonempty cell of every tile layer and each object of every object group into a MapObject in
 * world units (pixels divided by ppu, y negated). Tile gids are resolved by GetTileFromTilesets,
 * so mapTilesets must be filled before the layers are read. The property getters and
 * FindTerminalByName query the result afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class TiledMap {
	

	public List<MapObject> mapObjects;
	public List<MapTileset> mapTilesets;
	public string map_id; // (example 'map00')
	public string fn;
	public Dictionary<string, string> properties;
	/// <summary>
	/// Maps layer and object group names to the number stored in MapObject.layer; names not listed
	/// get 0.
	/// </summary>
	public Dictionary<string, int> layerTypes;
	public bool isReadOk;

	public int Width;
	public int Height;
	public float TileWidth;
	public float TileHeight;
	public float startX;
	public float startY;

	public float ppu=32f;
	/// <summary>
	/// Compared with the raw gid of each cell, so it depends on the firstgid values of the map's
	/// tilesets.
	/// </summary>
	public int startTileID = 38; // tiled tileset tile id for start point
	
	public TiledMap() {
		mapObjects = new List<MapObject>();
		mapTilesets = new List<MapTileset>();
		properties = new Dictionary<string, string>();
		layerTypes = new Dictionary<string, int>() {
			{ "objects",		0 },
			{ "system",			0 },
			{ "substrate",		2 },
			{ "substrate2",		5 },
			{ "top",			6 },
			{ "overlay",		3 },
			{ "decoration",		4 },
			{ "scenario",		10 }
		};
	}


	public string getProperty( string pname ) {
		if(properties.ContainsKey(pname)) {
			return properties[pname];
		}

		return string.Empty;
	}
	/// <summary>
	/// TryParse writes 0 to r_int when it fails, so the else branch restores defaultValue; a
	/// missing key and text such as "abc" both give the default.
	/// </summary>
	public int getPropertyInt( string pname, int defaultValue ) {
		int r_int=defaultValue;

		if(properties.ContainsKey(pname) && int.TryParse( properties[pname], out r_int )) {
			// properties made
		} else {
			r_int = defaultValue;
		}
		
		return r_int;
	}
	
	/// <summary>
	/// Uses the invariant culture, so "1.5" reads as 1.5 under any system locale.
	/// </summary>
	public float getPropertyFloat( string pname, float defaultValue ) {
		float r_flt=defaultValue;
		if(properties.ContainsKey(pname) && float.TryParse( properties[pname], NumberStyles.Float, CultureInfo.InvariantCulture, out r_flt )) {
			// properties made
		} else {
			r_flt = defaultValue;
		}
		return r_flt;
	}

	public Color getPropertyColor( string pname, Color defaultValue ) {
		Color r_color=defaultValue;
		if(properties.ContainsKey(pname) && ColorUtility.TryParseHtmlString( properties[pname], out r_color )) {
			// TryParseHtmlString reads eight hex digits as RRGGBBAA; rotating the channels moves
			// the first pair into alpha and shifts the rest down, so text in #AARRGGBB order, as
			// Tiled writes colors, keeps its intended channels.
			r_color = new Color(r_color.g,r_color.b,r_color.a,r_color.r);
		} else {
			r_color = defaultValue;
		}
		return r_color;
	}

	/// <summary>
	/// Each tileset owns gids from its gid up to gid plus its tile count minus one, and the first
	/// match in list order wins. Example: firstgid 1 with 40 tiles, then firstgid 41: n=45 asks the
	/// second for local index 4. Unmatched gids are logged and give null.
	/// </summary>
	public GameTile GetTileFromTilesets(int n) {
		for(int i=0; i<mapTilesets.Count; i++) {
			MapTileset ts = mapTilesets[i];
			if(n >= ts.gid && n < ts.gid+ts.ts.gameTiles.Count) {
				return ts.ts.GetTileByIndex(n-ts.gid);
			}
		}
		Debug.Log("Not found gid="+n+" in tilesets for map = "+map_id);
		return null;
	}

	/// <summary>
	/// Only objects of type "s" are checked; tile layer cells have an empty type and never match.
	/// </summary>
	public MapObject FindTerminalByName(string name) {
		for(int i=0; i<mapObjects.Count; i++) {
			MapObject mo = mapObjects[i];
			if(mo.mapType=="s") {
				if(mo.name == name) {
					return mo;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The attribute readers fall back to defaultValue when the attribute is absent or, for
	/// numbers, unparsable.
	/// </summary>
	public int getXMLAttrInt(XmlNode mo, string attrName, int defaultValue) {
		int r_int = defaultValue;
		if (mo.Attributes [attrName] != null && int.TryParse (mo.Attributes [attrName].Value, out r_int)) {
			// props length made
		} else {
			r_int = defaultValue;
		}

		return r_int;
	}

	public float getXMLAttrFloat(XmlNode mo, string attrName, float defaultValue) {
		float r_float = defaultValue;
		if (mo.Attributes [attrName] != null && float.TryParse (mo.Attributes [attrName].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out r_float)) {
			// props length made
		} else {
			r_float = defaultValue;
		}
		
		return r_float;
	}

	public string getXMLAttrString(XmlNode mo, string attrName, string defaultValue) {
		string r_str;
		if (mo.Attributes [attrName] != null) {
			r_str = mo.Attributes [attrName].Value;
		} else {
			r_str = defaultValue;
		}
		
		return r_str;
	}

	/// <summary>
	/// properties is cleared, but mapTilesets and mapObjects are not, so each call appends to what
	/// earlier calls read.
	/// </summary>
	public bool ReadFromFile(string id) {

		string assets_dir = "maps/";
		this.map_id=id;

		XmlDocument doc = new XmlDocument();
		fn = assets_dir+id+".tmx";
		string fileContents = GameControl.control.ReadTextResource( fn );
		if (fileContents!=null) {
			doc.LoadXml(fileContents);
		} else {
			Debug.Log("No map resource found: '"+fn+"'");
			return false;
		}
		
		isReadOk = false;

		XmlNode node = doc.DocumentElement;

		this.Width = getXMLAttrInt( node, "width", 0 );
		this.Height = getXMLAttrInt( node, "height", 0 );

		this.TileWidth = getXMLAttrFloat( node, "tilewidth", 0f );
		this.TileHeight = getXMLAttrFloat( node, "tileheight", 0f);


		this.properties.Clear();
		XmlNodeList map_props = node.SelectNodes("properties/property");
		for(int i=0; i<map_props.Count; i++) {
			// Dictionary.Add throws on a repeated property name.
			string pname = map_props[i].Attributes["name"].Value;
			string pvalue = map_props[i].Attributes["value"].Value;
			//insert data into dictionary
			this.properties.Add(pname, pvalue);
		}
		
		//--- читаем все тайлсеты
		XmlNodeList tsList = node.SelectNodes("//tileset");
		// A missing firstgid counts as 1; the first tileset that fails to load ends the read with
		// false, earlier ones already added.
		for(int i=0; i<tsList.Count; i++) {
			MapTileset mts = new MapTileset();
			int fgid = getXMLAttrInt( tsList[i], "firstgid", 1 );
			mts.gid = fgid;

			string fname = tsList[i].Attributes["source"].Value;
			string fname_core = Path.GetFileNameWithoutExtension (fname);
			mts.fn = fname_core;
			mts.ts = GameControl.control.ReadTileset( fname_core );

			if(mts.ts == null) {
				Debug.Log("Error while reading tileset '"+fname_core+"'");
				return false;
			} else {
				this.mapTilesets.Add(mts);
			}
		}
		// читаем все тайлсеты --- 

		this.startX = 0f;
		this.startY = 0f;
		// объекты карты
		XmlNodeList objs = node.SelectNodes("//layer");
		for(int i=0; i<objs.Count; i++) {
			string lnm = objs[i].Attributes["name"].Value;
			int ltype = 0;
			if(this.layerTypes.ContainsKey(lnm)) {
				ltype = this.layerTypes[lnm];
			}

			int layer_width = getXMLAttrInt( objs[i], "width", 1 );
			int layer_height = getXMLAttrInt( objs[i], "height", 1 );

			XmlNodeList ds = objs[i].SelectNodes("data");			
			if(ds.Count>0) {
				string ds_txt = ds[0].InnerText;
				// разбиваем данные
				ds_txt = ds_txt.Replace("\n", string.Empty);
				string[] v_ids = ds_txt.Split(new char[] { ',' }); 

				int k = 0;

				for(int ry=0; ry<layer_height; ry++) {
					for(int rx=0; rx<layer_width; rx++) {

						if(k>=v_ids.Length) break;

						int t_gid;
						// Gids below 1, such as 0 for an empty cell, make no object, but k still
						// advances so positions stay aligned.
						if ( int.TryParse(v_ids[k], out t_gid) && t_gid >= 1) {

							MapObject mo = new MapObject();
							// Example: TileWidth 32, ppu 32, rx=3, ry=2 gives x=3, y=-2; cell
							// k=100 gets z=-0.01.
							mo.x = TileWidth*rx/this.ppu;
							mo.y = -TileHeight*ry/this.ppu;
							mo.z = -k*0.0001f;  // need for sprite depth sort
							
							mo.mapType = string.Empty; // not known
							mo.name = string.Empty; // not known
							mo.layer = ltype;

							mo.tile = GetTileFromTilesets(t_gid);
							this.mapObjects.Add(mo);

							// set start position
							if(t_gid == this.startTileID) { // 38=start point
								// Adds half a tile to both coordinates: with 32-pixel tiles and
								// ppu 32, the cell at (3,-2) gives start (3.5,-1.5). With several
								// start tiles, the last one read wins.
								this.startX = (mo.x+(TileWidth/this.ppu)/2f);
								this.startY = (mo.y+(TileHeight/this.ppu)/2f);
							}

						}

						k++;
					}
				}

			}
		}

		//--- читаем слои объектов
		objs = node.SelectNodes("//objectgroup");
		// i counts every child node, skipped ones included, so z follows child position.
		for(int oids=0; oids<objs.Count; oids++) {
			XmlNodeList cs = objs[oids].ChildNodes;

			string lnm = objs[oids].Attributes["name"].Value;
			int ltype = this.layerTypes.ContainsKey(lnm) ? this.layerTypes[lnm] : 0;

			for(int i=0; i<cs.Count; i++) {
				XmlNode c = cs[i];

				if(c.Name != "object") continue;

				// A gid of -1 means the object has no tile; width, height and rotation stay in
				// pixels, unlike x and y.
				int gid = this.getXMLAttrInt( c, "gid", -1);
				float px = this.getXMLAttrFloat( c, "x", 0);
				float py = this.getXMLAttrFloat( c, "y", 0);
				float width = this.getXMLAttrFloat( c, "width", 0);
				float height = this.getXMLAttrFloat( c, "height", 0);
				float rotation = this.getXMLAttrFloat( c, "rotation", 0);
				string mapType = this.getXMLAttrString( c, "type", string.Empty );
				string nm = this.getXMLAttrString( c, "name", string.Empty ); 

				// !!! тут может быть и <vertices>, но я этого не предусмотрел. у меня все файлы тайлсетов собранны с предыдущей версии
				Dictionary<string, string> obj_props = new Dictionary<string, string>();
				XmlNodeList obj_properties = c.SelectNodes("properties/property");
				foreach(XmlNode obj_property in obj_properties) {
					// Without a value attribute the first child's text is taken, which is where
					// Tiled puts multiline values.
					if(obj_property.Attributes["value"]!=null) {
						obj_props.Add(obj_property.Attributes["name"].Value, obj_property.Attributes["value"].Value);
					} else {
						obj_props.Add(obj_property.Attributes["name"].Value, obj_property.FirstChild.Value);
					}
				}

				MapObject mo = new MapObject();
				mo.x = px/this.ppu;
				mo.y = -py/this.ppu;
				mo.z = -i*0.00001f;  // need for sprite depth sort - but this is objects layers !?
				mo.width = width;
				mo.height = height;
				mo.rotation = rotation;
				mo.mapType = mapType;
				mo.name = nm;
				mo.layer = ltype;
				mo.properties = obj_props;

				if(gid>=0) {
					mo.tile = this.GetTileFromTilesets(gid);
				} else {
					mo.tile = null;
				}

				this.mapObjects.Add(mo);
			}
			
		}
		// читаем слои объектов ---
		
		isReadOk = true;
		return true;
	}
}
