/*
 * Holds one object placed on a map and turns its map placement into a Unity transform. Property
 * getters look in the object's own properties first, then in the GameTile it was made from, then
 * use the caller's default, so per-object values override tile values. Position, rotation and
 * scale are derived from the x, y, width, height and rotation fields and GameControl.control.ppu,
 * and SetWorldTransform applies all three to a Transform. The layer field picks a z offset from a
 * fixed table indexed by the Layer constants.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class MapObject
{
  public Texture2D texture;
  public float x;
  public float y;
  public float z;
  public float width;
  public float height;
  public float rotation;

  /// <summary>
  /// Layer ids index _layerOffsets, so their values must stay within that array's range.
  /// </summary>
  public static int LayerObjects = 0;
  public static int LayerSystem = 1;
  public static int LayerSubstrate = 2;
  public static int LayerSubstrate2 = 5;
  public static int LayerOverlay = 3;
  public static int LayerDecorations = 4;
  public static int LayerTop = 6;


  public string mapType;
  public string name;

  public Dictionary<string, string> properties;
  public GameTile tile; //In case if object is based on original tile

  public int layer;

  public GameObject gameObject = null;

  /// <summary>
  /// Indexed by layer id: Substrate (2) gets 5, Overlay (3) gets -5, Decorations (4) gets 4,
  /// Substrate2 (5) gets 4.5, Top (6) gets -7, and Objects and System get 0.
  /// </summary>
  protected float[] _layerOffsets = { 0.0f, 0.0f, 5.0f, -5.0f, 4.0f, 4.5f, -7.0f };

  public float getZOffset()
  {
    if (layer >= 0 && layer < _layerOffsets.Length)
    {
      return _layerOffsets[layer];
    }
    // A layer outside the table gets no offset.
    return 0.0f;
  }

  //Object/Tile custom properties
  public string getProperty(string pname)
  {
    return this.getProperty(pname, string.Empty);
  }

  public string getProperty(string pname, string defaultValue)
  {
    if (properties.ContainsKey(pname))
    {
      return properties[pname];
    }
    else
    {
      if (tile != null)
      {
        return tile.getProperty(pname, defaultValue);
      }
      else
      {
        return defaultValue;
      }
    }
  }

  public int getPropertyInt(string pname, int defaultValue)
  {
    int value = defaultValue;
    if (properties.ContainsKey(pname))
    {
      // A value the object has but cannot parse still falls back to the tile's value before the
      // default.
      if (!int.TryParse(properties[pname], out value))
      {
        if (tile != null)
        {
          value = tile.getPropertyInt(pname, defaultValue);
        }
        else
        {
          value = defaultValue;
        }
      }
    }
    else
    {
      if (tile != null)
      {
        value = tile.getPropertyInt(pname, defaultValue);
      }
      else
      {
        value = defaultValue;
      }
    }

    return value;
  }

  public float getPropertyFloat(string pname, float defaultValue)
  {
    float value = defaultValue;
    if (properties.ContainsKey(pname))
    {
      if (!float.TryParse(properties[pname], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
      {
        if (tile != null)
        {
          value = tile.getPropertyFloat(pname, defaultValue);
        }
        else
        {
          value = defaultValue;
        }
      }
    }
    else
    {
      if (tile != null)
      {
        value = tile.getPropertyFloat(pname, defaultValue);
      }
      else
      {
        value = defaultValue;
      }
    }

    return value;
  }

  public Color getPropertyColor(string pname, Color defaultValue)
  {
    Color value = defaultValue;
    if (properties.ContainsKey(pname))
    {
      if (!ColorUtility.TryParseHtmlString(properties[pname], out value))
      {
        if (tile != null)
        {
          value = tile.getPropertyColor(pname, defaultValue);
        }
        else
        {
          value = defaultValue;
        }
      }
      else
      {
        // Same #AARRGGBB channel rotation as GameTile.getPropertyColor.
        value = new Color(value.g, value.b, value.a, value.r);
      }
    }
    else
    {
      if (tile != null)
      {
        value = tile.getPropertyColor(pname, defaultValue);
      }
      else
      {
        value = defaultValue;
      }
    }

    return value;
  }

  //GameObject calculations
  public Vector2 GetWorldCenterPosition()
  {
    float ppu = GameControl.control.ppu;

    if (tile != null)
    {
      //Based on tileset tile
      float px = (this.x * ppu + this.width * Mathf.Cos(Mathf.Deg2Rad * this.rotation) / 2.0f + this.height * Mathf.Sin(Mathf.Deg2Rad * this.rotation) / 2.0f) / ppu;
      // x and y are in world units while width and height are in pixels, so the half-size offset
      // is divided by ppu; with rotation 0, x 3, width 64 and ppu 32 the centre x is 3 + 64/64 =
      // 4. This branch adds half the height to y.
      float py = (this.y * ppu + this.height * Mathf.Cos(Mathf.Deg2Rad * this.rotation) / 2.0f - this.width * Mathf.Sin(Mathf.Deg2Rad * this.rotation) / 2.0f) / ppu;

      return new Vector2(px, py + 2.0f); //2.0 for height in 2 cells
    }
    else
    {
      //Based from separate tile image
      float px = (this.x * ppu + this.width * Mathf.Cos(Mathf.Deg2Rad * this.rotation) / 2.0f + this.height * Mathf.Sin(Mathf.Deg2Rad * this.rotation) / 2.0f) / ppu;
      // Unlike the tileset branch, half the height is subtracted: with rotation 0, height 32 and
      // ppu 32, y 5 gives a centre of 4.5 before the 2.0 shift.
      float py = (this.y * ppu - this.height * Mathf.Cos(Mathf.Deg2Rad * this.rotation) / 2.0f + this.width * Mathf.Sin(Mathf.Deg2Rad * this.rotation) / 2.0f) / ppu;

      return new Vector2(px, py + 2.0f); //2.0 for height in 2 cells
    }
  }

  public Quaternion GetWorldRotation()
  {
    // Negating the angle makes a positive map rotation turn clockwise, since a positive turn about
    // Vector3.forward is counterclockwise as seen by a default 2D camera.
    return Quaternion.AngleAxis(-this.rotation, Vector3.forward);
  }

  public Vector3 GetWorldLocalScale()
  {
    float ppu = GameControl.control.ppu;
    // With a tile, scale is object size over tile size, so a 64-pixel-wide object on a 32-pixel
    // tile gets x scale 2; without one, pixels become units and are halved, so width 64 at ppu 32
    // gives 1.
    if (tile != null)
    {
      //Based on tileset tile
      return new Vector3(this.width / tile.Width, this.height / tile.Height, 1.0f);
    }
    else
    {
      //Based from separate tile image
      return new Vector3((this.width / ppu) / 2.0f, (this.height / ppu) / 2.0f, 1.0f);
    }
  }

  public Vector3 GetWorldLocalScale(Vector2 originalSize)
  {
    // The caller's size replaces the tile-based or ppu-based size: a 64-wide object with
    // originalSize x 128 gets x scale 0.5.
    return new Vector3(this.width / originalSize.x, this.height / originalSize.y, 1.0f);
  }

  public void SetWorldTransform(Transform t, float z)
  {
    Vector2 pos = GetWorldCenterPosition();
    // Position is set in world space while rotation and scale are local, so a rotated or scaled
    // parent still affects the result.
    t.position = new Vector3(pos.x, pos.y, z);
    t.localRotation = GetWorldRotation();
    t.localScale = GetWorldLocalScale();
  }

  public void SetWorldTransform(Transform t, float z, Vector2 originalSize)
  {
    Vector2 pos = GetWorldCenterPosition();
    t.position = new Vector3(pos.x, pos.y, z);
    t.localRotation = GetWorldRotation();
    t.localScale = GetWorldLocalScale(originalSize);
  }

}
