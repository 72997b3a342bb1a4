/*
 * Plays one on-screen notice as a timed sequence of phases: a pause, then a star point that
 * stretches vertically as the opening sound plays. The text then turns in around the Y axis and
 * holds for its lifetime, tips back around the X axis as the closing sound plays, collapses
 * horizontally, and the object destroys itself. Until init runs, sequenceStep is -1 and Update
 * does nothing. Each frame Update moves forward at most one phase and computes p, the progress
 * through the current phase, which drives that phase's animation.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;
/// <summary>
/// Phase indices. They must stay consecutive from 0, because Update moves to the next phase by
/// incrementing and stops at the first index missing from the sequence.
/// </summary>
public class STStep {
	public const int StartingPause = 0;
	public const int StartingLights = 1;
	public const int Opening = 2;
	public const int Showing = 3;
	public const int Closing = 4;
	public const int PostEffect = 5;
	public const int Finalize = 6;
}
public class ScenarioTextNotification : MonoBehaviour
{
	public GameObject textObject;
	public GameObject starPoint;
	public GameObject soundOn;
	public GameObject soundOff;
	private string message = string.Empty;
	private NotificationColor notificationColor;
	/// <summary>
	/// The value -1 is not in the sequence, so before init no phase advances, p stays 0 and the
	/// switch is skipped.
	/// </summary>
	private int sequenceStep = -1;
	public float step;
	public float alphaStepPoint = 0.7f;
	public Vector2 offset;
	public float lifeTime;
	/// <summary>
	/// Seconds per phase, keyed by STStep; init sets Showing to the notice's lifetime, and with 3 s
	/// the sequence lasts 4.9 s in total.
	/// </summary>
	Dictionary <int, float> sequence;
	private float stepStartTime;

	// Use this for initialization
	void Awake ()
	{
		this.sequence = new Dictionary<int, float>();
		this.sequence.Add(STStep.StartingPause,  0.2f);
		this.sequence.Add(STStep.StartingLights, 0.3f);
		this.sequence.Add(STStep.Opening,        0.3f);
		this.sequence.Add(STStep.Showing,        3.0f);
		this.sequence.Add(STStep.Closing,        0.5f);
		this.sequence.Add(STStep.PostEffect,     0.5f);
		this.sequence.Add(STStep.Finalize,       0.1f);
	}

	public void init(string str, NotificationColor nc, Vector2 ofs, float maxTime) {
		this.message = str;
		this.notificationColor = nc;
		this.offset = ofs;
		this.lifeTime = maxTime;
		// Only the Showing duration comes from the caller; all other phases keep the durations set
		// in Awake.
		this.sequence[STStep.Showing] = maxTime;
		this.gameObject.GetComponent <RectTransform>().localPosition = new Vector3(ofs.x, ofs.y, 0f);
		this.gameObject.GetComponent <RectTransform>().localScale = Vector3.one;
		this.sequenceStep = STStep.StartingPause;
		// All phase timing counts from the moment init runs.
		this.stepStartTime = Time.time;
	}

	/// <summary>
	/// Returns the text colour first and the outline colour second; any colour other than Blue or
	/// Red falls back to white text on a dark grey outline.
	/// </summary>
	public Color[] getColors(NotificationColor nc) {
		Color c1, c2;
		switch (nc) {
			case NotificationColor.Blue: {
				c1 = MyColor.fromHexAlpha(0x72adffff); // blue white
				c2 = MyColor.fromHexAlpha(0x00238aff); // blue
				break;
			}
			case NotificationColor.Red: {
				c1 = MyColor.fromHexAlpha(0xff7272ff); // red white
				c2 = MyColor.fromHexAlpha(0x8a0000ff); // red
				break;
			}
			default: {
				c1 = MyColor.fromHexAlpha(0xffffffff);
				c2 = MyColor.fromHexAlpha(0x232323ff);
				break;
			}
		}
		return new Color[] {c1, c2};
	}

	// Update is called once per frame
	void Update ()
	{
		float ct = Time.time;
		bool isNext = false;
		float p = 0f;

		if (this.sequence.ContainsKey(this.sequenceStep)) {
			// next step condition
			if (this.stepStartTime + this.sequence[this.sequenceStep] < ct) {
				// Advancing by the phase length, rather than setting the start to now, carries any
				// overshoot into the next phase. For example, if the 0.2 s pause ends and the
				// frame comes at 0.25 s, StartingLights starts at 0.2 and p is (0.25 - 0.2) / 0.3,
				// about 0.17.
				this.stepStartTime += this.sequence[this.sequenceStep];
				this.sequenceStep++;
				// isNext is true only on the frame a phase begins, and each case below uses it for
				// one-time setup.
				isNext = true;
			}
		}
		if (this.sequence.ContainsKey(this.sequenceStep)) {
			p = (ct - this.stepStartTime)/this.sequence[this.sequenceStep];
		} else {
			p = 0;
		}
		if (this.sequenceStep >= 0) {
			switch (this.sequenceStep) {
				// init enters StartingPause directly rather than by advancing, so this case only
				// keeps the star and text hidden.
				case STStep.StartingPause: {
					this.starPoint.SetActive(false);
					this.textObject.SetActive(false);
					break;
				}
				case STStep.StartingLights: {
					if (isNext) {
						this.soundOn.GetComponent <AudioSource>().Play();
						Color[] cc = this.getColors (this.notificationColor);
						this.textObject.GetComponent <Text>().text = this.message;
						this.textObject.GetComponent <Text>().color = cc[0];
						this.textObject.GetComponent <Outline>().effectColor = cc[1];
						// The text starts edge-on, turned 90 degrees about Y, so it stays unseen
						// until Opening turns it toward the viewer.
						this.textObject.transform.localRotation = Quaternion.AngleAxis(90f, Vector3.up);
						this.textObject.transform.localScale = new Vector3(1f, 1f, 1f);
						this.textObject.SetActive(true);
						this.starPoint.transform.localScale = new Vector3(0.02f,0.1f,0f);
						this.starPoint.SetActive(true);
					}
					// Over the 0.3 s phase, the star's height grows from 0.1 to 1 while its width
					// stays at 0.02.
					this.starPoint.transform.localScale = Vector3.Lerp (new Vector3(0.02f,0.1f,0f), new Vector3(0.02f,1f,0f), p);
					break;
				}
				case STStep.Opening: {
					if (isNext) {
						this.starPoint.transform.localScale = new Vector3(0.02f,1f,0f);
						this.textObject.transform.localScale = new Vector3(1f, 1f, 1f);
						this.textObject.transform.localRotation = Quaternion.AngleAxis(90f, Vector3.up);
						this.textObject.SetActive(true);
					}
					// Turns the text from 90 degrees to 0 about Y as p runs from 0 to 1.
					this.textObject.transform.localRotation = Quaternion.AngleAxis(90f - p * 90f, Vector3.up);
					break;
				}
				case STStep.Showing: {
					if (isNext) {
						this.starPoint.SetActive(false);
						this.textObject.GetComponent <RectTransform>().localRotation = Quaternion.AngleAxis(0f, Vector3.up);
					}
					break;
				}
				case STStep.Closing: {
					if (isNext) {
						this.soundOff.GetComponent <AudioSource>().Play();
					}
					// The text tips to 88 degrees about X rather than 90, stopping just short of
					// edge-on; PostEffect holds that angle while squeezing its x scale from 1 to
					// 0.
					this.textObject.GetComponent <RectTransform>().localRotation = Quaternion.AngleAxis(p * 88f, Vector3.right);
					break;
				}
				case STStep.PostEffect: {
					if (isNext) {
						this.textObject.GetComponent <RectTransform>().localRotation = Quaternion.AngleAxis(88f, Vector3.right);
					}
					this.textObject.GetComponent <RectTransform>().localScale = new Vector3(1f - p, 1f, 0f);
					break;
				}
				case STStep.Finalize: {
					// Destroy runs on the first frame of Finalize, so the 0.1 s set for this phase
					// is never waited out.
					Destroy(this.gameObject);
					break;
				}
			}
		}
	}
}
