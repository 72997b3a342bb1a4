/*
 * Builds a tileset's textures and GameTile list from Unity Resources text assets. Read picks a
 * layout: when a "_tsx" asset exists the image is cut into a uniform grid, otherwise a "_tmx"
 * asset gives one image plus rectangle objects that each become a tile. In both, polygons from
 * object groups named "slopes" are parsed first, and every tile whose rectangle encloses a slope's
 * bounds gets that slope, converted by getPoints, as edge collider points. Tiles are appended in
 * read order, and GetTileByIndex serves them by that position, which is how map gids reach them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

/// <summary>
/// X and Y are the slope object's origin in image pixels, points are offsets from it, and bounds is
/// the pixel rectangle around the origin and every point.
/// </summary>
public class TileSlope {
	public float X;
	public float Y;
	public Rect bounds;
	public List<Vector2> points;

	public TileSlope() {
		this.points = new List<Vector2>();
		this.bounds = new Rect();
		this.bounds.x = 0;
		this.bounds.y = 0;
		this.bounds.width = 0;
		this.bounds.height = 0;
	}

	/// <summary>
	/// Rewrites each point into world units relative to the tile pivot: x measured from the tile's
	/// left edge, y upward from its bottom edge since image y points down, both divided by ppu,
	/// minus pivot times size. Example: tile at (32,0) sized 32x32, pivot (0.5,0.5), slope origin
	/// (40,8), point (0,0), ppu 32 gives (0.25-0.5, 0.75-0.5) = (-0.25, 0.25). The list is
	/// overwritten in place, so a second call on the same slope starts from converted values.
	/// </summary>
	public Vector2[] getPoints( GameTile t, float ppu ) {
		for(int i=0; i<this.points.Count; i++) {
			this.points [i] = new Vector2((this.points[i].x+this.X-t.X)/ppu-t.pivot.x*t.Width/ppu, (-this.points[i].y+t.Y-this.Y+t.Height)/ppu-t.pivot.y*t.Height/ppu);
		}
		return this.points.ToArray();
	}
}


public class TiledTileset {
	
	public List<Texture2D> gameTextures;
	/// <summary>
	/// Only the object-based path adds to this list, one null entry per texture.
	/// </summary>
	public List<Texture2D> gameTextures_n;
	public List<GameTile> gameTiles;

	/// <summary>
	/// Resource prefix; assets are looked up under its "Generated Assets" and "Generated Image
	/// Assets" subfolders.
	/// </summary>
	private string tilesdir = "tiles/";
    /// <summary>
    /// Pixels per world unit used when converting slope points.
    /// </summary>
    public float ppu = 32f;
	
	public string fn { get; set; } // no path, only filename (example: tileset_stone001)
	public bool isReadOk { get; set; }
	
	public TiledTileset() {
		gameTextures = new List<Texture2D>();
		gameTextures_n = new List<Texture2D>();
		gameTiles = new List<GameTile>();
	}
	
	/// <summary>
	/// n is the position in gameTiles; n at or past Count gives null, while a negative n reaches
	/// the list indexer, which throws.
	/// </summary>
	public GameTile GetTileByIndex(int n) {
		if(gameTiles.Count>n) {
			return gameTiles[n];
		}
		return null;
	}

	/// <summary>
	/// Linear scan for the first tile with that name, or null; grid tiles all carry an empty name.
	/// </summary>
	public GameTile getTileByName(string name) {
		for(int i=0; i<gameTiles.Count; i++) {
			if(gameTiles[i].Name == name) {
				return gameTiles[i];
			}
		}
		return null;
	}
	
	//---Read inut xml file---
	public bool Read(string fname) {
		// Whether the grid definition asset loads decides the layout; the grid reader then loads
		// this asset again itself.
		string tfn = tilesdir+"Generated Assets/"+fname+"_tsx";
		TextAsset textAsset = (TextAsset)Resources.Load(tfn, typeof(TextAsset));
		if(textAsset!=null) {
			return ReadOrtogonalTIleset(fname);
		}
		return ReadMultidimensionalTIleset(fname);
	}
	
	/// <summary>
	/// Returns false, leaving isReadOk false, when the definition asset, its first image, the image
	/// bytes or any of tilewidth, tileheight, tilecount and columns is unavailable.
	/// </summary>
	private bool ReadOrtogonalTIleset(string fname) {
		XmlDocument doc = new XmlDocument();
		
		isReadOk = false;

		// new part for 1.2.1.8 version - read colliders from xml, parallel with xml tile definitions
		string fn_cl;
		XmlDocument doc_cl = new XmlDocument();
		bool has_cl=false;
		// The collider asset is optional; without it tileslopes stays empty and no tile gets edge
		// collider points.
		fn_cl = tilesdir+"Generated Assets/"+fname+"_colliders_tmx";
		TextAsset textAsset_cl = (TextAsset)Resources.Load(fn_cl, typeof(TextAsset));
		if(textAsset_cl==null) {
			// no collider resource file = no slopes on tileset
			Debug.Log("No colliders resource found: '"+fn_cl+"'");
		} else {
			has_cl = true;
			doc_cl.LoadXml(textAsset_cl.text);
		}

		List<TileSlope> tileslopes=new List<TileSlope>();
		if(has_cl) {
			// обрабатываем данные по слопам
			XmlNode node_cl = doc_cl.DocumentElement;
			XmlNodeList objectgp = node_cl.SelectNodes("//objectgroup");
			for(int i=0; i<objectgp.Count; i++) {
				string nodet = objectgp[i].Attributes["name"].Value;
				if(nodet == "slopes") {
					XmlNodeList slopes = objectgp[i].SelectNodes("object");
					for(int js=0; js<slopes.Count; js++) {
						TileSlope ts = new TileSlope();
						float x=0f;
						float y=0f;
						if(slopes[js].Attributes["x"] != null) {
							float.TryParse (slopes[js].Attributes["x"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
						}
						if(slopes[js].Attributes["y"] != null) {
							float.TryParse (slopes[js].Attributes["y"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out y);
						}
						Rect rt = new Rect();
						rt.x = x;
						rt.y = y;
						
						ts.X = x;
						ts.Y = y;
						
						XmlNodeList poly = slopes[js].SelectNodes("polygon");
						if(poly.Count>0 && poly[0].Attributes["points"] != null) {
							// Points are space-separated "x,y" pairs relative to the origin; an
							// unparsable number stays 0. Bounds grow from the origin: origin
							// (40,8) with points (0,0), (24,0), (24,16) gives x 40..64 and y
							// 8..24.
							string[] ptrs = poly[0].Attributes["points"].Value.Split(new char[] { ' ' });
							for(int kk=0; kk<ptrs.Length; kk++) {
								string[] pxy = ptrs[kk].Split(new char[] { ',' });
								
								float px = 0;
								float py = 0;
								float.TryParse (pxy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out px);
								float.TryParse (pxy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out py);
								ts.points.Add(new Vector2(px, py));
								rt.xMin = Mathf.Min(px+x,rt.xMin);
								rt.xMax = Mathf.Max(px+x,rt.xMax);
								rt.yMin = Mathf.Min(py+y,rt.yMin);
								rt.yMax = Mathf.Max(py+y,rt.yMax);
							}
							// add closing point (равносильно Add(ts.points[0])
							if(ts.points.Count>0) {
								ts.points.Add(new Vector2(ts.points[0].x, ts.points[0].y));
							}
						}
						ts.bounds = rt;
						
						// An object with no polygon points is dropped, so a plain rectangle is
						// never a slope.
						if(ts.points.Count>0) {
							tileslopes.Add(ts);
						}
					}
				}
			}
		}


		// old part - read texture from xml
		string tfn = tilesdir+"Generated Assets/"+fname+"_tsx";
		TextAsset textAsset = (TextAsset)Resources.Load(tfn, typeof(TextAsset));
		if(textAsset==null) {
			// no tileset resource file
			Debug.Log("No tileset resource found: '"+tfn+"'");
			return false;
		}
		
		doc.LoadXml(textAsset.text);
		
		this.fn = fname;
		
		// Images - load first and one texture only for simple tilesets
		XmlNode node = doc.DocumentElement;
		XmlNodeList images = node.SelectNodes("//image");
		if(images.Count < 1) {
			Debug.Log("No image found in tileset '"+this.fn+"'");
			return false;
		}
		// settings: central source image is first in list, 2 and other are only for Phototshop
		Texture2D gt = new Texture2D(4, 4, TextureFormat.RGBA32, true, false);				
		// LoadImage below replaces the 4x4 placeholder size with the PNG's own size; point
		// filtering keeps texels of neighbouring tiles unblended.
		gt.filterMode = FilterMode.Point;
		gt.wrapMode = TextureWrapMode.Clamp;
		gt.anisoLevel = 1;
		gt.mipMapBias = 0f;
		
		// The image is found by its source file name without folder or extension, stored as a text
		// asset whose bytes are the PNG data.
		string imgn = tilesdir+"Generated Image Assets/"+Path.GetFileNameWithoutExtension(images[0].Attributes["source"].Value);
		TextAsset sct = (TextAsset)Resources.Load(imgn, typeof(TextAsset));
		if(sct == null) {
			Debug.Log("Image resource '"+imgn+"' not exists in tileset '"+this.fn+"'");
			return false;
		}
		gt.LoadImage (sct.bytes); // assing '.png' text asset as image
		this.gameTextures.Add(gt);
		// Index of the texture just added; every tile made below records it.
		int tid = this.gameTextures.Count-1;
		
		// count needed data for tileset from xml - create tiles for whole image (maybe it was deleted in XML)
		float tw = 32f;
		float th = 32f;
		int tc = 1;
		int colns = 1;
		// b_err gathers any failed parse so one log line and false cover all four values.
		bool b_err = false;
		if(!float.TryParse(node.Attributes["tilewidth"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tw))b_err=true;
		if(!float.TryParse(node.Attributes["tileheight"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out th))b_err=true;
		if(!int.TryParse(node.Attributes["tilecount"].Value, out tc))b_err=true;
		if(!int.TryParse(node.Attributes["columns"].Value, out colns))b_err=true;
		if(b_err) {
			Debug.Log("Can not read tiles information from tileset "+this.fn);
			return false;
		}

		int local_x_line_tile = 0;
		int local_y_line_tile = 0;
		
		// Tiles are cut row by row, wrapping after colns columns, so index i equals the tile's id
		// within the tileset. Example: colns 8 and 32-pixel tiles put i=10 in row 1, column 2, at
		// X=64, Y=32.
		for(int i=0; i<tc; i++) {
			
			if(local_x_line_tile >= colns) {
				local_x_line_tile = 0;
				local_y_line_tile++;
			}
			
			GameTile gtl = new GameTile(this);
			
			gtl.X = tw*local_x_line_tile;
			gtl.Y = th*local_y_line_tile;
			gtl.Width = tw;
			gtl.Height = th;
			gtl.Type=string.Empty; // not known
			gtl.Name=string.Empty; // not known
			gtl.TextureIndex = tid;
			gtl.is_system = false;

			// set slopes
			Rect tilebounds = new Rect(gtl.X, gtl.Y, gtl.Width, gtl.Height);
			// A slope goes to the first tile whose rectangle holds all four corners of its bounds,
			// each moved 0.01 pixel inward; Rect.Contains excludes the max edges, so the inset
			// lets a slope with bounds 0..32 still count for a tile spanning 0..32.
			int slopeInTileId=-1;
			for(int slId=0; slId<tileslopes.Count; slId++) {
				if(
					tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+0.01f, tileslopes[slId].bounds.y+0.01f)) &&
					tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+tileslopes[slId].bounds.width-0.01f, tileslopes[slId].bounds.y+0.01f)) &&
					tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+0.01f, tileslopes[slId].bounds.y+tileslopes[slId].bounds.height-0.01f)) &&
					tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+tileslopes[slId].bounds.width-0.01f, tileslopes[slId].bounds.y+tileslopes[slId].bounds.height-0.01f))
				) {
					slopeInTileId = slId; 
					break;
				}
			}
			if(slopeInTileId>=0) {
				gtl.is_edge_collider = true;
				gtl.egde_collider_points = tileslopes[slopeInTileId].getPoints(gtl, this.ppu);
			}
			this.gameTiles.Add(gtl);
			
			local_x_line_tile++;
		}
		isReadOk = true;
		return true;
	}

	/// <summary>
	/// Every object group not named "slopes" contributes one tile per object, appended in document
	/// order, so that order is the tile index.
	/// </summary>
	private bool ReadMultidimensionalTIleset(string fname) {//---Read inut xml file---
		XmlDocument doc = new XmlDocument();
		
		isReadOk = false;

		string tfn = tilesdir+"Generated Assets/"+fname+"_tmx";
		TextAsset textAsset = (TextAsset)Resources.Load(tfn, typeof(TextAsset));
		if(textAsset==null) {
			// no tileset resource file
			Debug.Log("No tileset resource found: '"+tfn+"'");
			return false;
		}
		
		doc.LoadXml(textAsset.text);
		
		this.fn = fname;

		// Images - load first and one texture only for simple tilesets
		XmlNode node = doc.DocumentElement;
		XmlNodeList images = node.SelectNodes("//imagelayer/image");
		if(images.Count < 1) {
			Debug.Log("No image found in tileset '"+this.fn+"'");
			return false;
		}
		// settings: central source image is first in list, 2 and other are only for Phototshop
		Texture2D gt = new Texture2D(2, 2);
		// Default-format placeholder; LoadImage replaces its size with the PNG's.
		gt.filterMode = FilterMode.Point;
		gt.wrapMode = TextureWrapMode.Clamp;
		gt.anisoLevel = 1;
		gt.mipMapBias = 0f;
		
		Texture2D gnt = null;

		string imgn = tilesdir+"Generated Image Assets/"+Path.GetFileNameWithoutExtension(images[0].Attributes["source"].Value);
		TextAsset sct = (TextAsset)Resources.Load(imgn, typeof(TextAsset));
		if(sct == null) {
			Debug.Log("Image resource '"+imgn+"' not exists in tileset '"+this.fn+"'");
			return false;
		}
		gt.LoadImage (sct.bytes); // assing '.png' text asset as image
		this.gameTextures.Add(gt);
		// The null entry keeps gameTextures_n in step with gameTextures in this path.
		this.gameTextures_n.Add(gnt);
		int tid = this.gameTextures.Count-1;
		
		// parse polygon-tiles, with slopes to
		XmlNodeList objectgp = node.SelectNodes("//objectgroup");
		List<TileSlope> tileslopes=new List<TileSlope>();
		for(int i=0; i<objectgp.Count; i++) {
			string nodet = objectgp[i].Attributes["name"].Value;
			if(nodet == "slopes") {
				XmlNodeList slopes = objectgp[i].SelectNodes("object");
				for(int js=0; js<slopes.Count; js++) {
					TileSlope ts = new TileSlope();
					float x=0f;
					float y=0f;
					if(slopes[js].Attributes["x"] != null) {
						float.TryParse (slopes[js].Attributes["x"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
					}
					if(slopes[js].Attributes["y"] != null) {
						float.TryParse (slopes[js].Attributes["y"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out y);
					}
					Rect rt = new Rect();
					rt.x = x;
					rt.y = y;

					ts.X = x;
					ts.Y = y;

					XmlNodeList poly = slopes[js].SelectNodes("polygon");
					if(poly.Count>0 && poly[0].Attributes["points"] != null) {
						string[] ptrs = poly[0].Attributes["points"].Value.Split(new char[] { ' ' });
						for(int kk=0; kk<ptrs.Length; kk++) {
							string[] pxy = ptrs[kk].Split(new char[] { ',' });
							
							float px = 0;
							float py = 0;
							float.TryParse (pxy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out px);
							float.TryParse (pxy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out py);
							ts.points.Add(new Vector2(px, py));
							rt.xMin = Mathf.Min(px+x,rt.xMin);
							rt.xMax = Mathf.Max(px+x,rt.xMax);
							rt.yMin = Mathf.Min(py+y,rt.yMin);
							rt.yMax = Mathf.Max(py+y,rt.yMax);
						}
						// add closing point (равносильно Add(ts.points[0])
						if(ts.points.Count>0) {
							ts.points.Add(new Vector2(ts.points[0].x, ts.points[0].y));
						}
					}
					ts.bounds = rt;

					if(ts.points.Count>0) {
						tileslopes.Add(ts);
					}
				}
			}
		}
		
		// Tiles are made only after all slopes are parsed, since a tile may match a slope from any
		// group.
		for(int i=0; i<objectgp.Count; i++) {
			string tnm = objectgp[i].Attributes["name"].Value;
			if(tnm == "slopes") continue;

			XmlNodeList objs = objectgp[i].SelectNodes("object");
			
			for(int j=0; j<objs.Count; j++) {

				GameTile gtl = new GameTile(this);
				
				// Object tiles pivot on their center, which getPoints subtracts when placing
				// collider points.
				gtl.pivot = new Vector2(0.5f, 0.5f);
				
				float xt;
				// Position and size are pixels in the image, read with the invariant culture; a
				// value that fails to parse leaves 0.
				float.TryParse (objs[j].Attributes["x"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out xt);
				gtl.X = xt;

				float yt;
				float.TryParse (objs[j].Attributes["y"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out yt);
				gtl.Y = yt;

				float wt;
				float.TryParse (objs[j].Attributes["width"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out wt);
				gtl.Width = wt;

				float ht;
				float.TryParse (objs[j].Attributes["height"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out ht);
				gtl.Height = ht;
				
				if(objs[j].Attributes["type"] != null) {
					gtl.Type = objs[j].Attributes["type"].Value;
				} else {
					gtl.Type=string.Empty;
				}
				
				if(objs[j].Attributes["name"] != null) {
					gtl.Name = objs[j].Attributes["name"].Value;
				} else {
					gtl.Name=string.Empty;
				}

				Dictionary<string, string> obj_props = new Dictionary<string, string>();
				XmlNodeList obj_properties = objs[j].SelectNodes("properties/property");
				for(int jr=0; jr<obj_properties.Count; jr++) {
					// Properties missing a name or value are skipped; a repeated name throws from
					// Add.
					if(obj_properties[jr].Attributes["name"]!=null && obj_properties[jr].Attributes["value"]!=null) {
						obj_props.Add(obj_properties[jr].Attributes["name"].Value, obj_properties[jr].Attributes["value"].Value);
					}
				}
				gtl.properties = obj_props;
				
				gtl.TextureIndex = tid;

				// set slopes
				Rect tilebounds = new Rect(gtl.X, gtl.Y, gtl.Width, gtl.Height);
				// Same matching as the grid path: the first slope whose inset bounds fit inside
				// this tile's rectangle.
				int slopeInTileId=-1;
				for(int slId=0; slId<tileslopes.Count; slId++) {
					if(
						tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+0.01f, tileslopes[slId].bounds.y+0.01f)) &&
						tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+tileslopes[slId].bounds.width-0.01f, tileslopes[slId].bounds.y+0.01f)) &&
						tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+0.01f, tileslopes[slId].bounds.y+tileslopes[slId].bounds.height-0.01f)) &&
						tilebounds.Contains(new Vector2(tileslopes[slId].bounds.x+tileslopes[slId].bounds.width-0.01f, tileslopes[slId].bounds.y+tileslopes[slId].bounds.height-0.01f))
					) {
						slopeInTileId = slId; 
						break;
					}
				}
				if(slopeInTileId>=0) {
					gtl.is_edge_collider = true;
					gtl.egde_collider_points = tileslopes[slopeInTileId].getPoints(gtl, ppu);
				}
				this.gameTiles.Add(gtl);
			}
		}
		isReadOk = true;
		return true;
	}
}
