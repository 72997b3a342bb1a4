/*
 * Holds a reference orthographic size and pixels-per-unit, serializable so Unity can store them.
 */
using UnityEngine;
using System;

[Serializable()]
public class PerfectOverride {
    public int referenceOrthographicSize;
    public float referencePixelsPerUnit;
}
