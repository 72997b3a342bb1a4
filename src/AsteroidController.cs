/*
 * Drives one asteroid icon on the level-select map. Initialize fills the title, colours, sprite
 * and size from an AstData and a locked flag, then builds a follower arrow through SetFollower.
 * Each frame, Update moves the asteroid's normalized coordinates by its speed, wraps them, shifts
 * them by the background's bkOffset and places the icon around the mission dialog centre. It also
 * runs a timed after-mission sequence, either a plain delay or a boom animation stepped through
 * BoomSequence, and reports completion to the SelectLevelController. Update does nothing until
 * Initialize has set parentAstData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
public class AsteroidController : MonoBehaviour 
{
	public string map;
	public string image;
	public AstData parentAstData;
	public GameObject parentCanvas;

	public Sprite defaultSprite;

	public GameObject asteroidImage = null;
	public GameObject asteroidTitle = null;

	//Follower stuff
	public GameObject followerArrow = null;

	//Boom
	public GameObject boomLight = null;
	public GameObject boomLightY = null;


	private SelectLevelController levelController;                       
	public string respectiveMission = string.Empty;                        
	public bool is_locked;
	private int sequenceStep = -1;
	private float stepStartTime = 0;
	/// <summary>
	/// Maps a sequence step id to its duration in seconds. The ids in BoomSeq are consecutive, so
	/// Update reaches the next step with sequenceStep++.
	/// </summary>
	private Dictionary<int,float> BoomSequence;

	/// <summary>
	/// Builds the step durations before any Update can run the sequence: 0.1 s pause, 2 s shaking,
	/// 3 s boom light and 5 s splitting.
	/// </summary>
	void Awake()
	{
		BoomSequence = new Dictionary<int, float>();
		BoomSequence.Add(BoomSeq.StartingPause,0.1f);
		BoomSequence.Add(BoomSeq.StartShaking,2);
		BoomSequence.Add(BoomSeq.StartBoomLight,3);
		BoomSequence.Add(BoomSeq.Splitting,5);
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	public void ClickedBtn()
	{

		Camera.main.GetComponent<SelectLevelController> ().setFollowMode (this.gameObject);

	}

	public void SetFollower()
	{
		SelectLevelController slc = Camera.main.GetComponent<SelectLevelController>();

		// Creates the arrow as a child of the controller's followers object, starting at that
		// object's position.
		followerArrow = GameObject.Instantiate (slc.followerPrefab, 
			slc.followers.transform.position, Quaternion.identity, slc.followers.transform);



		FollowerController flc = followerArrow.GetComponent<FollowerController>();


		flc.target = gameObject;
		flc.initialSequenceStep = 0.0f;
		flc.isTargetUI = false;

		float size;

		// Follower size depends on the asteroid type: 1 gives 0.6, 2 gives 0.75, and any other
		// value gives 1. The value is halved below, so a type 1 asteroid gets an arrow of size
		// 0.3.
		switch (parentAstData.type) 
		{
		case 1:
			{
				size = 0.6f;
				break;
			}
		case 2:
			{
				size = 0.75f;
				break;
			}
		case 3:
			{
				size = 1f;
				break;
			}
		case 4:
			{
				size = 1f;
				break;
			}
		default :
			{
				size = 1f;
				break;
			}
		}



		flc.size = size / 2.0f;
		flc.color = is_locked ? Color.gray : Color.green;
		flc.updateDesign ();
	}



	public void Initialize(GameObject parentCanvas , AstData adata, bool is_asteroid_locked, SelectLevelController slc, string mission_ident)
	{
		// Resets the scale to 1 so the size set later from the sprite is used as is.
		this.gameObject.GetComponent<RectTransform>().localScale = new Vector3 (1.0f, 1.0f, 1.0f);

		this.parentCanvas = parentCanvas;
		parentAstData = adata;
		is_locked = is_asteroid_locked;

		respectiveMission = mission_ident;
		levelController = slc;

		asteroidTitle.GetComponent<Text>().text = parentAstData.asteroid_name;

		float astSize=1.0f;


		//setting color
		asteroidTitle.GetComponent<Text> ().color = is_locked ? MyColor.fromHexAlpha(0xa0a0a0FF) : MyColor.fromHexAlpha(0xa6ff90FF);
		asteroidTitle.GetComponent<Outline> ().effectColor = is_locked ? MyColor.fromHexAlpha(0x40404080) : MyColor.fromHexAlpha(0x55874980);

		//setting image
		var ast_image = asteroidImage.GetComponent<Image> ();
		// Looks up the icon by name. When no tile matches, defaultSprite is used so the icon still
		// gets a sprite and a size.
		var tile = GameControl.control.asteroidTiles.getTileByName (adata.icon_name);

		if (tile != null) 
		{
			ast_image.sprite = tile.TileSprite;
		} 
		else 
		{
			ast_image.sprite = defaultSprite;
		}


		//setting size
		gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (
			ast_image.sprite.rect.width / astSize, ast_image.sprite.rect.height / astSize);	

		//color
		ast_image.color = is_locked ? new Color(0.5f, 0.5f, 0.5f, 1f) : new Color(1f, 1f, 1f, 1f);




		SetFollower();

	}

	/// <summary>
	/// Destroys any existing arrow before SetFollower creates a new one, so the asteroid ends up
	/// with a single arrow.
	/// </summary>
	public void forceUpdateDesign()
	{
		if (followerArrow != null)
		{
			Destroy(followerArrow);
		}

		SetFollower();
	}


	void Update () 
	{

		if (parentAstData == null) 
		{
			return;
		}

		float ppu = GameControl.control.ppu;

		// calculate scaled values
		RectTransform trans = gameObject.GetComponent<RectTransform> ();

		SelectLevelController slc = Camera.main.GetComponent<SelectLevelController>();

		RectTransform canvasRect = slc.missionDialogObjectCenter.GetComponent<RectTransform> ();

		Vector2 cent = canvasRect.transform.position;

		Vector2 bkOffset = slc.bkOffset;
		Vector2 coords  = parentAstData.coords;
		Vector2 speed = parentAstData.speed;

		// Speed is treated as movement per 1/60 s frame. Multiplying by deltaTime*60 keeps the
		// movement independent of the frame rate.
		coords += speed * Time.deltaTime * 60;

		// cycling
		coords = new Vector2 (coords.x - Mathf.Floor (coords.x + 0.5f), coords.y - Mathf.Floor (coords.y + 0.5f));

		// Shifts the position by the background offset and wraps it again. Example: coords.x 0.4
		// and bkOffset.x -0.3 give 0.7, which wraps to -0.3.
		Vector2 realcoords = new Vector2 (coords.x - bkOffset.x - Mathf.Floor (coords.x - bkOffset.x + 0.5f), coords.y - bkOffset.y - Mathf.Floor (coords.y - bkOffset.y + 0.5f));



		parentAstData.rotation += parentAstData.rotation_speed * Time.deltaTime;


		Vector2 bk_size = Camera.main.GetComponent<SelectLevelController>().background.getTextureSizeScaled();

		// Converts wrapped map units to world units: the scaled background texture size divided by
		// ppu, added to the dialog centre.
		trans.position = new Vector3 (cent.x + realcoords.x * bk_size.x / ppu, cent.y + realcoords.y * bk_size.y / ppu, 0 );
		asteroidImage.transform.rotation = Quaternion.AngleAxis (parentAstData.rotation, Vector3.forward);



		// Stores the advanced position so the movement carries over to the next frame.
		parentAstData.coords = coords;
		parentAstData.speed = speed;

		//LOGIC

		if (parentAstData.afterMissionSeqType == AfterMissionSequenceType.AsteroidBoom)
		{
			// time_to_boom counts down. Once it is negative but still above -50, the sequence
			// starts at StartingPause; values at or below -50 never start it.
			if (parentAstData.time_to_boom >= 0)
			{
				parentAstData.time_to_boom -= Time.deltaTime;
			} 
			else 
			{
				if (parentAstData.time_to_boom > -50.0f) 
				{
					if (sequenceStep < 0 )
					{
						sequenceStep = BoomSeq.StartingPause;
						stepStartTime = Time.time;
					}
				}
			}

			if (sequenceStep >= 0)
			{
				var now = Time.time;
				bool is_first = false;

				float stepProgress = 0;

				// The while loop catches up over several steps after a long frame. Example: pause
				// starts at t=0 and now is 2.5. The 0.1 s pause ends, giving step 11 starting at
				// 0.1. Then 0.1+2 = 2.1 < 2.5, giving step 12 starting at 2.1. Progress is
				// (2.5-2.1)/3 ≈ 0.13. is_first is set whenever a step was entered this frame.
				if (BoomSequence.ContainsKey(sequenceStep)){
					while (stepStartTime+BoomSequence[sequenceStep] < now) {
						stepStartTime += BoomSequence[sequenceStep];
						sequenceStep++;
						is_first = true;
						if (!BoomSequence.ContainsKey(sequenceStep))
							break;
					} 
					if (BoomSequence.ContainsKey(sequenceStep))
						stepProgress = (now-stepStartTime)/BoomSequence[sequenceStep];
				}

				float internalScale;

				switch (sequenceStep) 
				{
				//Do nothing
				case BoomSeq.StartingPause:
					break;


					//explosion 1
				case BoomSeq.StartShaking:
					if (is_first) {
						Camera.main.GetComponent<SelectLevelController>().runExplosionAudio();
						this.boomLightY.SetActive(true);
					}

					// boomLightY grows from 0 to 8 over the shaking step.
					internalScale = stepProgress*8f;

					this.boomLightY.GetComponent<RectTransform>().localScale = new Vector3(
						internalScale, internalScale, 1);
					break;

					//explosion 2
				case BoomSeq.StartBoomLight:
					if (is_first) {
						this.boomLight.SetActive(true);
					}

					// boomLight scales from 0 to 100 and spins with its scale, while boomLightY
					// keeps growing from 8 to 16.
					float scale1 = Mathf.Pow(stepProgress, 1.0f)*100.0f;

					this.boomLight.GetComponent<RectTransform>().localScale = new Vector3(
						scale1, scale1, 1);
					this.boomLight.GetComponent<RectTransform>().localRotation =
						Quaternion.AngleAxis(scale1 * 2 * Mathf.PI, Vector3.forward);

					internalScale = (stepProgress+1f)*8f;


					this.boomLightY.GetComponent<RectTransform>().localScale = new Vector3(
						internalScale, internalScale, 1);

					break;

				// Hides both lights and calls OnAsteroidSequenceCompleted on each frame spent in
				// this 5 s step.
				case BoomSeq.Splitting:
					this.boomLight.GetComponent<RectTransform>().localScale = new Vector3(100, 100, 1);

					this.boomLightY.SetActive(false);
					this.boomLight.SetActive(false);

					if (levelController != null)
					{
						levelController.OnAsteroidSequenceCompleted(parentAstData, respectiveMission);
					}

					break;

				// Reached once Splitting's time runs out and sequenceStep becomes 14; resets the
				// step to -1.
				default:
					sequenceStep=-1;
					break;

				}

			}

		}
		else if (parentAstData.afterMissionSeqType == AfterMissionSequenceType.Delay)
		{
			// Delay type: after the countdown, completion is reported on each Update while
			// time_to_boom stays above -50 and a level controller is set.
			if (parentAstData.time_to_boom >= 0)
			{
				parentAstData.time_to_boom -= Time.deltaTime;
			}
			else if (parentAstData.time_to_boom > -50.0f && levelController != null)
			{
				levelController.OnAsteroidSequenceCompleted(parentAstData, respectiveMission);

			}

		}
	}

	private class BoomSeq
	{
		public const int StartingPause = 10;
		public const int StartShaking = 11;
		public const int StartBoomLight = 12;
		public const int Splitting = 13;
	}

}
