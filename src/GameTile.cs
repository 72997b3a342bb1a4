/*
 * Describes one tile cut from a TiledTileset and turns it into Unity graphics on demand. X, Y,
 * Width, Height and TextureIndex select a pixel region of one of the parent's gameTextures.
 * getSprite builds a Sprite over that region on first use and caches it, and getSpriteAsTexture2D
 * builds on that cached sprite. String properties are read through typed getters that fall back to
 * a default when the key is missing or the value will not parse.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class GameTile
{
  public TiledTileset parentTileset;

  public float X;
  public float Y;
  public float Width;
  public float Height;

  public string Type;
  public string Name;

  public int TextureIndex;

  /// <summary>
  /// A normalized pivot of (0,0) puts the sprite's origin at its bottom-left corner.
  /// </summary>
  public Vector2 pivot = new Vector2(0.0f, 0.0f);
  public Dictionary<string, string> properties;

  public bool is_edge_collider = false;
  public Vector2[] egde_collider_points;

  public bool is_box_collider = false;
  public Vector2 box_collider_size;
  public Vector2 box_collider_offset;

  public bool is_system = false;

  protected Sprite _sprite;
  protected Texture2D _bump;
  protected Texture2D _texture2d;

  /// <summary>
  /// Pixels per world unit passed to Sprite.Create, so a 32-pixel tile spans one unit.
  /// </summary>
  protected float ppu = 32;

  public GameTile(TiledTileset parent)
  {
    parentTileset = parent;
    properties = new Dictionary<string, string>();
  }

  public Texture2D Texture { get { return getTexture(); } }
  public Sprite TileSprite { get { return getSprite(); } }
  public Texture2D BumpTexture { get { return getBump(); } }

  public Texture2D AsTexture2D { get { return getSpriteAsTexture2D(); } }

  protected Texture2D getTexture()
  {
    // An index past the end of gameTextures gives null instead of an exception.
    if (TextureIndex < parentTileset.gameTextures.Count)
    {
      return parentTileset.gameTextures[TextureIndex];
    }

    return null;
  }

  protected Texture2D getTexture_n()
  {
    if (TextureIndex < parentTileset.gameTextures_n.Count)
    {
      return parentTileset.gameTextures_n[TextureIndex];
    }

    return null;
  }

  protected Sprite getSprite()
  {
    if (_sprite == null)
    {
      Texture2D tex = Texture;
      // Tile Y counts from the top of the image while texture rects count from the bottom, so the
      // rect is flipped: on a 256-pixel-tall texture, Y 32 and Height 32 give a rect starting at y
      // 192.
      Sprite spr = Sprite.Create(tex, new Rect(X, tex.height - Y - Height, Width, Height), pivot, ppu);
      // These settings change the shared tileset texture itself, so they apply to every sprite cut
      // from it.
      spr.texture.filterMode = FilterMode.Point;
      spr.texture.wrapMode = TextureWrapMode.Clamp;
      spr.texture.anisoLevel = 1;
      spr.texture.mipMapBias = 0.0f;
      _sprite = spr;
    }
    return _sprite;
  }

  protected Texture2D getSpriteAsTexture2D()
  {
    if (_texture2d == null)
    {
      Sprite spr = getSprite();
      // A sprite narrower or shorter than its texture is copied into its own texture; otherwise the
      // texture is shared.
      if (spr.rect.width != spr.texture.width || spr.rect.height != spr.texture.height)
      {
        Debug.Log("Create texture2d from sprite sheet");

        // GetPixels needs the source texture to be readable; the copy has the sprite's own size
        // and is cached in _texture2d.
        Texture2D myNewTexture = new Texture2D((int)spr.rect.width, (int)spr.rect.height);
        Color[] pixels = spr.texture.GetPixels((int)spr.textureRect.x, (int)spr.textureRect.y, (int)spr.textureRect.width, (int)spr.textureRect.height);

        myNewTexture.SetPixels(pixels);
        myNewTexture.Apply();

        _texture2d = myNewTexture;
      }
      else
      {
        Debug.Log("Get texture from sprite directly");
        _texture2d = spr.texture;
      }
    }

    return _texture2d;
  }


  protected Texture2D getBump()
  {
    if (_bump == null)
    {
      Texture2D tex = getTexture_n();
      if (tex != null)
      {
        _bump = null;
      }
      else
      {
        return null;
      }

    }

    return _bump;
  }

  public string getProperty(string pname)
  {
    // A missing key gives string.Empty through this overload.
    return this.getProperty(pname, string.Empty);
  }

  public string getProperty(string pname, string defaultValue)
  {
    if (properties.ContainsKey(pname))
    {
      return properties[pname];
    }

    return defaultValue;
  }

  public int getPropertyInt(string pname, int defaultValue)
  {
    int value = defaultValue;
    if (properties.ContainsKey(pname))
    {
      // TryParse writes 0 on failure, so the default has to be restored.
      if (!int.TryParse(properties[pname], out value))
      {
        value = defaultValue;
      }
    }
    else
    {
      value = defaultValue;
    }

    return value;
  }

  public float getPropertyFloat(string pname, float defaultValue)
  {
    float value = defaultValue;
    if (properties.ContainsKey(pname))
    {
      // Invariant culture makes "1.5" parse the same on machines whose locale uses a comma as
      // decimal separator.
      if (!float.TryParse(properties[pname], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
      {
        value = defaultValue;
      }
    }
    else
    {
      value = defaultValue;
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
        value = defaultValue;
      }
      else
      {
        // The parsed channels are rotated so the string reads as #AARRGGBB: "#80FF0000" parses to
        // r 0.5, g 1, b 0, a 0 and becomes red 1 with alpha 0.5.
        value = new Color(value.g, value.b, value.a, value.r);
      }
    }
    else
    {
      value = defaultValue;
    }

    return value;
  }
}
