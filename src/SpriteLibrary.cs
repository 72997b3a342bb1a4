/*
 * Loads every Sprite under a Resources path once and looks them up by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteLibrary
{
  public Dictionary<string, Sprite> spriteList;

  public SpriteLibrary(string filePath)
  {
    spriteList = new Dictionary<string, Sprite>();

    Sprite[] sprites = Resources.LoadAll<Sprite>(filePath);
    if (sprites != null)
    {
      foreach (Sprite sprite in sprites)
      {
        // With duplicate names the first sprite loaded is kept and later ones are only reported.
        if (spriteList.ContainsKey(sprite.name))
        {
          Debug.LogWarning("Repeating sprite name \"" + sprite.name + "\" in texture \"" + filePath + "\"");
        }
        else
        {
          spriteList.Add(sprite.name, sprite);
        }
      }
    }
  }

  public Sprite GetSpriteByName(string spriteName)
  {
    if (spriteList.ContainsKey(spriteName))
    {
      return spriteList[spriteName];
    }
    else
    {
      // An unknown name gives null, so callers must check the result.
      return null;
    }
  }
}
