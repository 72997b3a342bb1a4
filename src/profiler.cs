/*
 * Accumulates named timing blocks. Start stamps a key's start time, End adds the elapsed real time
 * and a count, and ShowStat logs the count, total and mean for each key.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class MyStatBlock {
	public int n;
	public float totalTime;
	public float startTime;
}

public class MyProfiler {
	public Dictionary<string, MyStatBlock> blocks;
	public MyProfiler() {
		blocks = new Dictionary<string, MyStatBlock>();
	}
	public void Reset() {
		blocks.Clear();
	}
	public void Start(string key) {
		if (!blocks.ContainsKey(key)) {
			MyStatBlock newBlock = new MyStatBlock();
			blocks.Add(key, newBlock);
		}
		blocks[key].startTime = Time.realtimeSinceStartup;
	}
	public float End(string key) {
		// End returns 0 for a key never started; a start time near zero also counts as not
		// started.
		if (!blocks.ContainsKey(key) || blocks[key].startTime < 0.0001f) {
			return 0;
		}
		float delta = Time.realtimeSinceStartup - blocks[key].startTime;
		blocks[key].n++;
		blocks[key].totalTime += delta;
		// Restarting the clock here lets repeated End calls time successive intervals.
		blocks[key].startTime = Time.realtimeSinceStartup;
		return delta;
	}
	public void ShowStat() {
		foreach(string k in blocks.Keys) {
			MyStatBlock cur = blocks[k];
			Debug.Log("StatBlock = " + k + ": n = " + cur.n + ", total = " + cur.totalTime + ", mid = " + ((cur.n > 0) ? cur.totalTime / cur.n : 0));
		}
	}
}
