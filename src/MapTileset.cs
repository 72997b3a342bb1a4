/*
 * Plain data holder pairing the TiledTileset ts with an fn string and a gid number; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class MapTileset
{
  public string fn;
  public int gid;
  public TiledTileset ts;
}
