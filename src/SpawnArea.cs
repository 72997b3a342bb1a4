/*
 * Spawns a random number of collectable items at the positions of randomly chosen segments of a
 * named area.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class SpawnArea
{
    public MainScene mainScene;
    public string name;
    public List<GameObject> segments;

    public SpawnArea(MainScene ms)
    {
        mainScene = ms;
        segments = new List<GameObject>();
    }

    public void AddSegment(GameObject segm)
    {
        segments.Add(segm);
    }

    public void SpawnItems(int fromNum, int toNum, string itemIdent)
    {
        if (segments.Count < 1)
            return;
        string rnd_str = Time.time.ToString();
        // Seeded from the current Time.time, so calls made at the same time get the same count and
        // the same picks.
        System.Random rnd = new System.Random(rnd_str.GetHashCode());
        // The upper bound of Next is exclusive, so the count lies in fromNum..toNum inclusive; for
        // example, 2 and 4 give 2, 3 or 4.
        int count = rnd.Next(fromNum, toNum + 1);
        if (count < 1)
            return;
        for (int i = 0; i < count; i++)
        {
            int spawnIndex = rnd.Next(0, segments.Count);
            GameObject spawn_go = segments[spawnIndex];
            Vector3 pos = spawn_go.transform.position;
            CollectableItem.Spawn(mainScene, pos, itemIdent, Vector2.zero);
        }

    }
}
