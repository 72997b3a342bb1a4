/*
 * Parses one spawn rule such as "1-2, moon, item3class" into a count range, an item ident and a
 * spawn area ident. ParseFromString returns false when a field is missing, empty or malformed.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ScenarioSpawner {
	public ScenarioController parentScenario;
	public String mapName;

	public int fromNum;
	public int toNum;
	public string itemIdent;
	public string spawnAreaIdent;

	public ScenarioSpawner(ScenarioController sc, String name) {
		this.parentScenario = sc;
		this.mapName = name;
	}

	public bool isValid() {
		return true;
	}

	public bool ParseFromString(string s) {
		if (s.Length < 1) {
			return false;
		}
		// line = "1-2, moon, item3class"
		String[] strnum = s.Trim().Split(new char[] {','});
		// Fields after the third are ignored.
		if (strnum.Length < 3) {
			return false;
		}

		// Accepts either "N" or "N-M" made of digits only. Group 2 holds the first number and
		// group 4 the optional second one.
		Regex re = new Regex(@"^((\d+)([\-]{1}(\d+))?)$");
        Match ma = re.Match(strnum[0].Trim());
		if (ma.Success)
		{
			int j1;
			// TryParse fails here only when the digit string overflows int, and that number then
			// counts as 0.
			if (!int.TryParse(ma.Groups[2].Value, out j1)) {
				j1 = 0;
			}
			int j2;
			// A single number N gives the range N..N.
			if (ma.Groups[4].Value.Length < 1) {j2 = j1;
			} else if (!int.TryParse(ma.Groups[4].Value, out j2)) {
				j2 = 0;
			}
			// The rule is rejected only when both numbers are below 1, so "0-3" is accepted with a
			// range of 0..3.
			if (j1 < 1 && j2 < 1) {
				return false;
			}
			// The order is normalised, so "5-2" gives fromNum 2 and toNum 5.
			this.fromNum = Mathf.Min(j1,j2);
			this.toNum = Mathf.Max(j1,j2);
		} else {
			return false;
		}


		// Spaces around each field, as after the commas in "1-2, moon, item3class", are not part of it.
		if (strnum[1].Trim().Length < 1) {
			return false;
		}
		this.itemIdent = strnum[1].Trim();
		if (strnum[2].Trim().Length < 1) {
			return false;
		}
		this.spawnAreaIdent = strnum[2].Trim();
		return true;
	}
}
