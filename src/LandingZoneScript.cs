/*
 * Drives a landing pad that opens when the character's ship is over it. It also runs two timed
 * sequences: receiving a ship by teleporting it in, and sending it away by fading it out. Update
 * moves the current sequence through its steps, using the duration tables that Awake fills. Each
 * new step can hide, show, move or recolour the ship through MainController and play sounds. The
 * doors also open and close on their own when no sequence runs. Once a sequence has started,
 * redraw is called every frame and turns openStep and the time since the last big distortion into
 * door positions, shader strengths and spark sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LandingZoneScript : MonoBehaviour, IScenarioMember
{

	/// <summary>
	/// Subscribers get the pad's GameObject, its mapName and the event kind; AttachScenario wires
	/// the parent scenario in here.
	/// </summary>
	public delegate void OnEventHandler (GameObject go, string name, ScenarioElementEvent ee);
	public event OnEventHandler OnEvent;


	public BaseScenarioController parentScenario;

	/// <summary>
	/// Degrees per second for the spinning detector sprite.
	/// </summary>
	private float rotationSpeed = 4.5f;
    /// <summary>
    /// Seconds for a full open, since Update adds deltaTime / openSpeed to openStep; closeSpeed
    /// works the same way for closing.
    /// </summary>
    private float openSpeed = 2.0f;
    private float closeSpeed = 2.0f;

    public string mapName = string.Empty;
    
    public GameObject leftPart;
    public GameObject rightPart;
    public GameObject centralPart;

	public GameObject detector;
    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject soundAppear;
    public GameObject soundAway;
	public GameObject distortion;

    public Sprite iskra_0;
    public Sprite iskra_1;
    public Sprite iskra_2;
    public Sprite iskra_3;

    public GameObject leftSmallIskra;
    public GameObject rightSmallIskra;
    public GameObject leftBigIskra;
    public GameObject rightBigIskra;

    public GameObject character;

    /// <summary>
    /// Spark chances in per-mille, compared against pseudoRandom.Next(0, 1000) in redraw.
    /// </summary>
    private int smallIskraProb;
    private int bigIskraProb;
    private float nextIskraChange;
    private System.Random pseudoRandom;

    /// <summary>
    /// Door opening from 0 (shut) to 1 (fully open); Update treats values within 0.001 of either
    /// end as finished.
    /// </summary>
    public float openStep;
    /// <summary>
    /// 0 means idle, 1 means opening and 2 means closing; Update returns it to 0 when the end is
    /// reached.
    /// </summary>
    public int movingDirection;

    /// <summary>
    /// Step ids for the receive sequence are consecutive, so sequenceStep++ walks them in order,
    /// and the first id past the table (18) ends the sequence.
    /// </summary>
    private class RecSeq
    {
        public const int StartingPause = 10;
        public const int Opening = 11;
        public const int OpacityPause = 12;
        public const int OpacityIncrease = 13;
        public const int ColorPause = 14;
        public const int ColorIncrease = 15;
        public const int ClosePause = 16;
        public const int Closing = 17;
    }
    /// <summary>
    /// Send step ids run from 30 to 38; step 39 is not in SendingSequence and ends the sequence in
    /// the default case.
    /// </summary>
    private class SendSeq
    {
        public const int JustifyPause = 30;
        public const int Justify = 31;
        public const int ColorPause = 32;
        public const int ColorDecrease = 33;
        public const int OpacityPause = 34;
        public const int OpacityDecrease = 35;
        public const int ClosePause = 36;
        public const int Closing = 37;
        public const int ClosingFinished = 38;
    }

    private enum SeqType
    {
        None = 0,
        Receiving = 1,
        Sending = 2
    }

    private SeqType sequenceType;
    private int sequenceStep;
    /// <summary>
    /// Time the current step began; Update advances it by exact step durations, not to Time.time,
    /// so no time is lost between steps.
    /// </summary>
    private float stepStartTime;

    private Dictionary<int, float> ReceivingSequence;
    private Dictionary<int, float> SendingSequence;

    protected Dictionary<string, TNodeValue> scenarioVariables;

    /// <summary>
    /// While true the detector is red and the doors do not react on their own; it is cleared only
    /// when no sequence runs and the ship is not over the pad.
    /// </summary>
    public bool isBusy = true;
    /// <summary>
    /// Starts far in the past so redraw sees a duration over 20 s and applies no big distortion
    /// until StartBigDistortion runs.
    /// </summary>
    private float bigDistortionTime = -100f;

    private Vector3 justifySource;
    public bool underShip = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the character's own polygon collider counts; other objects entering the trigger are
        // ignored.
        if (other == character.GetComponent<PolygonCollider2D>())
        {
            underShip = true;
						if( OnEvent != null ) OnEvent(this.gameObject, mapName, ScenarioElementEvent.CharacterEnter);			
        }
    }
 
    void OnTriggerExit2D(Collider2D other)
    {        
        if (other == character.GetComponent<PolygonCollider2D>())
        {
            underShip = false;
			if( OnEvent != null ) OnEvent(this.gameObject, mapName, ScenarioElementEvent.CharacterExit);			
        }
    }

	public bool startSending()
	{
		// Sending needs a fully open pad, a free pad and no running sequence, and the ship must be
		// under 2 units from the pad centre.
		if( openStep >= 0.999f && isBusy == false && sequenceType == SeqType.None )
		{
			float distanceFromCharacter = (transform.position - character.transform.position).magnitude;
			
			if( distanceFromCharacter < 2.0f )
			{
				sequenceType = SeqType.Sending;
				sequenceStep = SendSeq.JustifyPause;
				stepStartTime = Time.time;
				return true;
			}
		}
		return false;
	}
    
	/// <summary>
	/// Starts the receive sequence unconditionally, restarting any sequence already running; the
	/// pad stays busy until the received ship has left it.
	/// </summary>
	public bool startReceiving()
	{
		// isBusy is set before the sequence starts, so the idle branch in Update cannot close the
		// doors in the meantime.
		isBusy = true;
		sequenceType = SeqType.Receiving;
		sequenceStep = RecSeq.StartingPause;
		stepStartTime = Time.time;
		return true;
	}

    public void startOpen()
    {
		movingDirection = 1;
		// Starting from an exact end value makes every open run the full openSpeed duration.
		openStep = 0f;
        soundOn.GetComponent<AudioSource>().Play();
		redraw();
    }
    
    public void startClose()
    {
		movingDirection = 2;
		openStep = 1f;
        soundOff.GetComponent<AudioSource>().Play();
        redraw();
    }


    void Awake()
    {
        // The character is taken from the MainScene on the main camera, so that camera must exist
        // before this Awake runs.
        character = Camera.main.GetComponent<MainScene>().character;
        // Each entry maps a step id to its length in seconds. Steps of length 0 are passed
        // straight through, so receiving takes 2+2+0.5+1+1+2 = 8.5 s in all.
        ReceivingSequence = new Dictionary<int, float>();
        ReceivingSequence.Add(RecSeq.StartingPause, 2.0f);
        ReceivingSequence.Add(RecSeq.Opening, 2.0f);
        ReceivingSequence.Add(RecSeq.OpacityPause, 0.5f);
        ReceivingSequence.Add(RecSeq.OpacityIncrease, 1.0f);
        ReceivingSequence.Add(RecSeq.ColorPause, 0f);
        ReceivingSequence.Add(RecSeq.ColorIncrease, 1.0f);
        ReceivingSequence.Add(RecSeq.ClosePause, 0f);
        ReceivingSequence.Add(RecSeq.Closing, 2.0f);
        
        SendingSequence = new Dictionary<int, float>();
        SendingSequence.Add(SendSeq.JustifyPause, 0.1f);
        SendingSequence.Add(SendSeq.Justify, 2.0f);
        SendingSequence.Add(SendSeq.ColorPause, 0f);
        SendingSequence.Add(SendSeq.ColorDecrease, 1.0f);
        SendingSequence.Add(SendSeq.OpacityPause, 0f);
        SendingSequence.Add(SendSeq.OpacityDecrease, 1.0f);
        SendingSequence.Add(SendSeq.ClosePause, 0.5f);
        SendingSequence.Add(SendSeq.Closing, 2.0f);
        // This last step keeps the sequence, and so isBusy, alive for 10 s after the doors start
        // closing, before ShipSentBack is raised.
        SendingSequence.Add(SendSeq.ClosingFinished, 10.0f);

        scenarioVariables = new Dictionary<string, TNodeValue>();
    }

    // Use this for initialization
    void Start()
    {
		string seed = Time.time.ToString()+"_teleport";
		
		// The seed mixes in the start time, so spark patterns differ between runs.
		pseudoRandom = new System.Random(seed.GetHashCode());
        redraw();
    }

    void redraw()
    {
        // Each door slides out by up to 2 units as openStep goes to 1.
        leftPart.GetComponent<RectTransform>().localPosition = new Vector3(-openStep * 2.0f, 0, 0);
        rightPart.GetComponent<RectTransform>().localPosition = new Vector3(openStep * 2.0f, 0, 0);

        SetDistortionNormalStrength(openStep * 0.1f);

        
        float distotionDuration = Time.time - bigDistortionTime;
        float distotionValue;

        if (distotionDuration > 20.0f)
        {
            distotionValue = 0.0f;
        }
        else
        {
            // A damped sine at 1.5 Hz with amplitude 2. For example, at a quarter period (0.167 s)
            // it gives 2 × e^(-0.192) × 1 ≈ 1.65, and by 20 s it is cut to 0.
            distotionValue = 2.0f * Mathf.Exp(-distotionDuration / 0.868f) * Mathf.Sin(Mathf.PI * 2 * distotionDuration * 1.5f);
        }

        SetDistortionStrength(distotionValue);

        // The centre mesh widens with the opening, up to 4 units.
        MeshRenderer mr = centralPart.GetComponent<MeshRenderer>();
        mr.transform.localScale = new Vector3(openStep * 4.0f, 4.0f, 1.0f);
            // nextIskraChange is set to the current time below, so the sparks change on every
            // frame in which time has advanced.
            if (Time.time > nextIskraChange)
            {
                // A fully open pad gives 1000, so both small sparks always show. At openStep 0.5
                // each shows with a 50% chance.
                smallIskraProb = Mathf.FloorToInt(openStep * 1000f);
                if (pseudoRandom.Next(0, 1000) < smallIskraProb)
                {

                    int curisk = pseudoRandom.Next(1, 3);
                    leftSmallIskra.GetComponent<SpriteRenderer>().sprite = (curisk == 1 ? iskra_1 : (curisk == 2 ? iskra_2 : iskra_3));
                }
                else
                {
                    leftSmallIskra.GetComponent<SpriteRenderer>().sprite = iskra_0;
                }
                if (pseudoRandom.Next(0, 1000) < smallIskraProb)
                {
                    int curisk = pseudoRandom.Next(1, 3);
                    rightSmallIskra.GetComponent<SpriteRenderer>().sprite = (curisk == 1 ? iskra_1 : (curisk == 2 ? iskra_2 : iskra_3));
                }
                else
                {
                    rightSmallIskra.GetComponent<SpriteRenderer>().sprite = iskra_0;
                }

                if (distotionDuration > 10.0f)
                {
                    bigIskraProb = 0;
                }
                else
                {
                    // The big spark chance fades over 10 s after a big distortion, for example (10
                    // - 5) × 100 = 500, a 50% chance at 5 s.
                    bigIskraProb = Mathf.FloorToInt((10.0f - distotionDuration) * 100f);
                }
                if (pseudoRandom.Next(0, 1000) < bigIskraProb)
                {
                    int curisk = pseudoRandom.Next(1, 3);
                    leftBigIskra.GetComponent<SpriteRenderer>().sprite = (curisk == 1 ? iskra_1 : (curisk == 2 ? iskra_2 : iskra_3));
                }
                else
                {
                    leftBigIskra.GetComponent<SpriteRenderer>().sprite = iskra_0;
                }
                if (pseudoRandom.Next(0, 1000) < bigIskraProb)
                {
                    int curisk = pseudoRandom.Next(1, 3);
                    rightBigIskra.GetComponent<SpriteRenderer>().sprite = (curisk == 1 ? iskra_1 : (curisk == 2 ? iskra_2 : iskra_3));
                }
                else
                {
                    rightBigIskra.GetComponent<SpriteRenderer>().sprite = iskra_0;
                }
                nextIskraChange = Time.time;
            }

    }

    void StartBigDistortion()
    {
        bigDistortionTime = Time.time;
    }

    void SetDistortionStrength(float strength)
    {
        // These values go on the shared materials, so every renderer using those materials sees
        // them.
        Material[] mats = distortion.GetComponent<Renderer>().sharedMaterials;
        foreach (Material m in mats)
        {
            if (m.HasProperty("_DistortionStrength"))
            {
                m.SetFloat("_DistortionStrength", strength);
            }
        }
    }

    void SetDistortionNormalStrength(float normalStrength)
    {
        Material[] mats = distortion.GetComponent<Renderer>().sharedMaterials;
        foreach (Material m in mats)
        {
            if (m.HasProperty("_NormalTexStrength"))
            {
                m.SetFloat("_NormalTexStrength", normalStrength);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Nothing moves while the game is paused. Time.time is scaled and stands still too, so
        // sequences resume where they were.
        if( Time.timeScale < 0.01f ) 	return;
        
		detector.transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
        // Red means busy and green means free, both half transparent.
        detector.GetComponent<SpriteRenderer>().color = isBusy ? new Color(1, 0, 0, 0.5f) : new Color(0, 1, 0, 0.5f);


        bool moving = false;
        
		if( sequenceType != SeqType.None )
		{
			if( sequenceType == SeqType.Receiving )
			{
				float timeNow = Time.time;
				bool newStage = false;
				float stageProgress = 0.0f;
				if( ReceivingSequence.ContainsKey(sequenceStep) )
				{
					// Catches up over every step whose end has passed, so a long frame can skip
					// steps. Steps passed over in one frame run none of their newStage actions,
					// because only the step reached is handled below.
					while( stepStartTime + ReceivingSequence[sequenceStep] < timeNow )
					{
						stepStartTime += ReceivingSequence[sequenceStep];
						sequenceStep++;
						newStage = true;
						if( ReceivingSequence.ContainsKey(sequenceStep) == false )
						{
							break;
						}
					}
					if( ReceivingSequence.ContainsKey(sequenceStep) )
					{
						// Fraction from 0 to 1 through the current step, used for the fades below.
						stageProgress = (timeNow - stepStartTime) / ReceivingSequence[sequenceStep];
					}
				}
				switch( sequenceStep )
				{
				case RecSeq.StartingPause:
					break;
				case RecSeq.Opening:
					if( newStage )
					{
						// The ship is hidden and moved to the pad while the doors open; it
						// reappears transparent at OpacityIncrease.
						character.GetComponent<MainController>().hideShip();
						character.GetComponent<MainController>().setPosition(this.GetComponent<Transform>().position);
						startOpen();
					}
					break;
				case RecSeq.OpacityPause:
					break;
				case RecSeq.OpacityIncrease:
					if( newStage )
					{
						Color startColor = new Color(0,0,0,0);
						character.GetComponent<MainController>().showShip( startColor, false);
						soundAppear.GetComponent<AudioSource>().Play();
						StartBigDistortion();
					}
					// Alpha rises from 0 to 1 over the 1 s step.
					float opacity = stageProgress;
					character.GetComponent<MainController>().setColor(new Color(0,0,0, opacity));
					break;
				case RecSeq.ColorPause:
					break;
				case RecSeq.ColorIncrease:
					if( newStage )
					{
						Color startColor = new Color(0,0,0, 1.0f);
						character.GetComponent<MainController>().showShip( startColor, false);
					}
					Color col = Color.Lerp(new Color(0,0,0,1), new Color(1,1,1,1), stageProgress);
					character.GetComponent<MainController>().setColor(col);
					break;
				case RecSeq.ClosePause:
					break;
				case RecSeq.Closing:
					if( newStage )
					{
						// Passing true here, unlike the earlier calls, may restore the ship fully;
						// the pad stays busy until the ship leaves it.
						character.GetComponent<MainController>().showShip( new Color(1,1,1,1), true);
						character.GetComponent<MainController>().setPosition(this.GetComponent<Transform>().position);
						startClose();
						if( OnEvent != null ) OnEvent(this.gameObject, mapName, ScenarioElementEvent.ShipReceived);			
					}
					break;
				default:
					// The step has run past the table, so the sequence ends and Update returns to
					// the idle branch.
					sequenceType = SeqType.None;
					sequenceStep = 0;
					break;
				}
			}
			else if( sequenceType == SeqType.Sending )
			{
				float timeNow = Time.time;
                bool newStage = false;
                if (SendingSequence.ContainsKey(sequenceStep))
                {
                    // Same catch-up as for receiving; this branch works out progress inline per
                    // step.
                    while (stepStartTime + SendingSequence[sequenceStep] < timeNow)
                    {
                        stepStartTime += SendingSequence[sequenceStep];
                        sequenceStep++;
                        newStage = true;
                        if (SendingSequence.ContainsKey(sequenceStep) == false)
                        {
                            break;
                        }
                    }
                }
                switch( sequenceStep )
				{
				case SendSeq.JustifyPause:
					break;
				case SendSeq.Justify:
					if( newStage )
					{
						// The ship glides in a straight line from where it was to the pad centre
						// over 2 s.
						justifySource = character.GetComponent<Transform>().position;
                        character.GetComponent<MainController>().showShip(new Color(1, 1, 1, 1), false);
						// The pad becomes busy only after JustifyPause, so it stays green for the
						// first 0.1 s.
						isBusy = true;
					}
					float progressStage = (timeNow - stepStartTime) / SendingSequence[sequenceStep];
					character.GetComponent<MainController>().setPosition(Vector3.Lerp(justifySource, this.GetComponent<Transform>().position, progressStage));
					break;
				case SendSeq.ColorPause:
					break;
				case SendSeq.ColorDecrease:
					if( newStage )
					{
						Color stageColor = new Color(1,1,1,1);
						character.GetComponent<MainController>().showShip( stageColor, false);
						soundAway.GetComponent<AudioSource>().Play();
						StartBigDistortion();
					}
					// Colour goes from white to black, then OpacityDecrease fades the alpha to 0.
					Color col = Color.Lerp(new Color(1,1,1,1), new Color(0,0,0,1), (timeNow - stepStartTime) / SendingSequence[sequenceStep]);
					character.GetComponent<MainController>().setColor(col);
					break;
				case SendSeq.OpacityPause:
					break;
				case SendSeq.OpacityDecrease:
					if( newStage )
					{
						Color blackColor = new Color(0,0,0,1);
						character.GetComponent<MainController>().showShip( blackColor, false);
					}
					Color opacity = Color.Lerp(new Color(0,0,0,1), new Color(0,0,0,0), (timeNow - stepStartTime) / SendingSequence[sequenceStep]);
					character.GetComponent<MainController>().setColor(opacity);
					break;
				case SendSeq.ClosePause:
					break;
				case SendSeq.Closing:
					if( newStage )
					{
                        character.GetComponent<MainController>().showShip( new Color(0, 0, 0, 0), false);
						character.GetComponent<MainController>().setPosition(this.GetComponent<Transform>().position);
						startClose();
					}
					break;
				case SendSeq.ClosingFinished:
					if( newStage )
					{
						if( OnEvent != null ) OnEvent(this.gameObject, mapName, ScenarioElementEvent.ShipSentBack);			
					}
					break;
				default:
					sequenceType = SeqType.None;
					sequenceStep = 0;
					break;
				}
			}
		}
		else
		{
			// With no sequence running, the pad frees itself once the ship has left.
			if( underShip == false )
			{
				isBusy = false;
			}
			
			// The doors react on their own only when they are still and the pad is free: they open
			// for a ship over a shut pad and close an open pad with no ship.
			if( movingDirection == 0 && isBusy == false )
			{
				if( underShip )
				{
					if( openStep <= 0.001f )
					{
						startOpen();
					}
				}
				else
				{
					if( openStep >= 0.999f )
					{
						startClose();
					}
				}
			}
			
			// Tried every idle frame, so a send begins as soon as the ship gets within 2 units of
			// an open, free pad.
			if( startSending() )
			{
				
			}
		}
        
 
        //Обработка движения
        if (movingDirection == 1) // Открытие
        {
            if (openStep < 0.999f)
            {
                // The step is clamped so openStep lands exactly on 1. movingDirection is reset a
                // frame later, when the 0.999 check fails.
                float step = Mathf.Min(Time.deltaTime / openSpeed, 1.0f - openStep);
                openStep += step;
                moving = true;
            }
            else
            {
                movingDirection = 0;
            }
        }
        else if (movingDirection == 2) // Закрытие
        {
            if (openStep > 0.001f)
            {
                float step = Mathf.Min(Time.deltaTime / closeSpeed, openStep);
                openStep -= step;
                moving = true;
            }
            else
            {
                movingDirection = 0;
            }
        }
        else
        {
            movingDirection = 0;
        }
        moving = true;
        if (moving)
        {
            redraw();
        }

        if( openStep > 0.001f )
        {
        	float sizeStep = openStep * 0.25f;
        
        	// Picks a random texture window 0.25 high and openStep × 0.25 wide, with its corner in
        	// [0, 0.75), so it stays inside the texture; a new window each frame makes the centre
        	// flicker.
        	float startX = (Random.value * 0.75f);
        	float startY = (Random.value * 0.75f);

            Vector2[] newUV = new Vector2[]{
                new Vector2(startX, startY),
				new Vector2(startX + sizeStep, startY + 0.25f),
                new Vector2(startX + sizeStep, startY),
                new Vector2(startX, startY + 0.25f),
            };
            centralPart.GetComponent<MeshFilter>().mesh.uv = newUV;
        }
    }

	public void Initialize() {}

	public string getMapName() { return mapName; }
	
	/// <summary>
	/// Each call adds the scenario handler again, and C# events call every added handler, so
	/// attaching twice delivers each event twice.
	/// </summary>
	public void AttachScenario(BaseScenarioController sc)
	{
		parentScenario = sc;
		OnEvent += parentScenario.OnTriggerEvent;
	}

	public void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data )
	{
	}

	public TNodeValue SetScenarioVariable( string vname, TNodeValue v )
	{
		scenarioVariables[vname] = v;
		return v;
	}
	
	/// <summary>
	/// An unknown name is stored as a float 0, so later reads return that same stored object.
	/// </summary>
	public TNodeValue GetScenarioVariable( string vname )
	{
		if( scenarioVariables.ContainsKey(vname) == false )
		{
			scenarioVariables[vname] = new TNodeValue();
			scenarioVariables[vname].SetFloat(0);
		}
		return scenarioVariables[vname];
	}

	public TNodeValue CustomFunctionCall(TNodeDynamic dyn)
	{
		return (TNodeValue)0;
	}
}
