using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The ship: reads the chosen controller device, eases the thrust through the engines into forces
/// on its Rigidbody2D, spends fuel, and ends the mission when it is lost. Hidden and inactive until
/// the landing zone has beamed it in.
/// </summary>
public class MainController : MonoBehaviour
{
	public delegate void PeripheralUpdateHandler();
	/// <summary>
	/// Raised every frame; the devices (the lamp) check shipIsActive themselves.
	/// </summary>
	public event PeripheralUpdateHandler PeripheralUpdate;

	public bool shipIsActive = false;
	// Both normalised, 0..1.
	public float fuelLevel = 1f;
	public float energyLevel = 1f;
	// Gravity scale of the body while the ship flies; a hidden or inactive ship does not fall.
	public float initialGravity = 1f;
	public GameObject lightInHands;

	// Fuel and energy bars (FilledLineController), if the scene has them.
	public GameObject fuelBar;
	public GameObject energyBar;
	// Explosion (Boom) shown when the ship is wrecked, if set.
	public GameObject boomPrefab;

	// Acceleration at full thrust of one engine (asteroid gravity is 5 to 10), and how fast an engine reaches its target (per second).
	public float enginePower = 20f;
	public Vector2 engineResponse = new Vector2(4f, 4f);
	// Fuel per second at full thrust: a full tank lasts 40 s.
	public float fuelConsumption = 0.025f;
	// Impact speed above which the ship is wrecked.
	public float crashSpeed = 6f;
	// Holding a velocity: how hard the engines correct it (per second), and the speed a full stick asks for.
	public float holdResponse = 2f;
	public float integratorSpeed = 5f;
	// Tilt (in g) that gives full thrust is 1 / tiltSensitivity.
	public float tiltSensitivity = 2f;
	// Touch-pad drag speed (canvas units a second, times the pad's velocityCoeff of 100) to ship velocity.
	public float touchPadScale = 0.0001f;

	private EngineInjector engines;
	private DPadState dpad;
	private TouchPadState touchPad = new TouchPadState();
	private bool isIntegrator = false;
	private bool isPrepared = false;
	private bool isGameOver = false;

	/// <summary>
	/// The controller of the inventory's cargo bay, or null when the ship carries none.
	/// </summary>
	public CargoBay_InvItemController cargoDevice
	{
		get
		{
			foreach (InvItem ii in GameControl.control.playerData.inventory.getAllItems().Values)
			{
				CargoBay_InvItemController cb = ii.con as CargoBay_InvItemController;
				if (cb != null)
					return cb;
			}
			return null;
		}
	}

	void Awake()
	{
		engines.Reset(engineResponse);
	}

	void FixedUpdate()
	{
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		if (!shipIsActive)
		{
			rb.velocity = Vector2.zero;
			return;
		}

		float dt = Time.deltaTime;
		Vector2 command = readControls(rb);
		engines.ApplyTargetValue(dt, command.x, command.y);

		// The left engine pushes right, the bottom one pushes up.
		Vector2 thrust = new Vector2(engines.left - engines.right, engines.down - engines.up);
		rb.AddForce(thrust * enginePower * rb.mass);

		float power = Mathf.Clamp01(new Vector2(engines.left + engines.right, engines.up + engines.down).magnitude);
		useFuel(fuelConsumption * power * dt);
	}

	void Update()
	{
		// The drag panel passes on only the press: the touch pad lets go once the pointer is up.
		if (touchPad.IsControlling() && !Input.GetMouseButton(0))
			touchPad.OnPointerUp(null);
		touchPad.OnUpdate();

		if (PeripheralUpdate != null)
			PeripheralUpdate();

		if (shipIsActive && fuelLevel <= 0f)
			gameOver(false, ShipLostReasons.IsFuelOut);

		if (fuelBar != null)
			fuelBar.GetComponent<FilledLineController>().setValue(Mathf.FloorToInt(fuelLevel * 100f), 100);
		if (energyBar != null)
			energyBar.GetComponent<FilledLineController>().setValue(Mathf.FloorToInt(energyLevel * 100f), 100);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (shipIsActive && collision.relativeVelocity.magnitude > crashSpeed)
		{
			Debug.Log("Ship wrecked at speed " + collision.relativeVelocity.magnitude);
			wreck();
		}
	}

	/// <summary>
	/// Engine targets (-1..1 per axis: x right, y up) from the current controller device.
	/// </summary>
	Vector2 readControls(Rigidbody2D rb)
	{
		MainScene mainScene = Camera.main.GetComponent<MainScene>();
		Vector2 command = Vector2.zero;
		switch (GameControl.control.currentControllerDevice)
		{
			case GameControllerDevice.Keyboard:
				command.x = (Input.GetKey(KeyCode.RightArrow) ? 1f : 0f) - (Input.GetKey(KeyCode.LeftArrow) ? 1f : 0f);
				command.y = (Input.GetKey(KeyCode.UpArrow) ? 1f : 0f) - (Input.GetKey(KeyCode.DownArrow) ? 1f : 0f);
				break;
			case GameControllerDevice.JoystickArrowKeys:
				ETCDPad pad = mainScene.mainDPad.GetComponent<ETCDPad>();
				dpad.Reset();
				dpad.left = pad.axisX.axisValue < -0.5f;
				dpad.right = pad.axisX.axisValue > 0.5f;
				dpad.up = pad.axisY.axisValue > 0.5f;
				dpad.down = pad.axisY.axisValue < -0.5f;
				dpad.center = mainScene.mainStopBtn.GetComponent<ETCButton>().axis.axisValue > 0.5f;
				// The stop button brakes the ship to a hover.
				if (dpad.center)
					return holdVelocity(rb, Vector2.zero);
				command.x = (dpad.right ? 1f : 0f) - (dpad.left ? 1f : 0f);
				command.y = (dpad.up ? 1f : 0f) - (dpad.down ? 1f : 0f);
				break;
			case GameControllerDevice.JoystickAnalog:
				ETCJoystick joystick = mainScene.mainJoystick.GetComponent<ETCJoystick>();
				command = new Vector2(joystick.axisX.axisValue, joystick.axisY.axisValue);
				break;
			case GameControllerDevice.JoystickTouchPad:
				// The drag speed is the velocity the ship keeps; untouched, the engines are idle.
				if (touchPad.IsControlling())
					return holdVelocity(rb, touchPad.GetCurrentSpeed() * touchPadScale);
				break;
			case GameControllerDevice.Accelerometer:
				Vector3 tilt = Input.acceleration;
				command = new Vector2(Mathf.Clamp(tilt.x * tiltSensitivity, -1f, 1f), Mathf.Clamp(tilt.y * tiltSensitivity, -1f, 1f));
				break;
		}
		// With the integrator (proton engine) the controls ask for a velocity, and the engines hold it.
		if (isIntegrator)
			return holdVelocity(rb, command * integratorSpeed);
		return command;
	}

	/// <summary>
	/// Engine targets that steer the body's velocity toward the given one, against gravity.
	/// </summary>
	Vector2 holdVelocity(Rigidbody2D rb, Vector2 velocity)
	{
		Vector2 acc = (velocity - rb.velocity) * holdResponse - Physics2D.gravity * rb.gravityScale;
		return new Vector2(Mathf.Clamp(acc.x / enginePower, -1f, 1f), Mathf.Clamp(acc.y / enginePower, -1f, 1f));
	}

	/// <summary>
	/// Ends the mission once: the ship stops and MainScene shows the report.
	/// </summary>
	public void gameOver(bool isSuccess, ShipLostReasons reason)
	{
		if (isGameOver)
			return;
		isGameOver = true;
		setActive(false);
		Camera.main.GetComponent<MainScene>().gameOver(isSuccess, reason);
	}

	void wreck()
	{
		setActive(false);
		if (boomPrefab != null)
		{
			Transform scene = Camera.main.GetComponent<MainScene>().sceneObjects.transform;
			GameObject go = Instantiate(boomPrefab, transform.position, Quaternion.identity, scene);
			Boom boom = go.GetComponent<Boom>();
			boom.OnHidden += hideShip;
			boom.StartBoom();
		}
		else
			hideShip();
		StartCoroutine(lostAfter(2f, ShipLostReasons.IsDestroyed));
	}

	IEnumerator lostAfter(float seconds, ShipLostReasons reason)
	{
		yield return new WaitForSeconds(seconds);
		gameOver(false, reason);
	}

	/// <summary>
	/// Puts a picked-up item into the cargo bay; false when there is no bay or no room.
	/// </summary>
	public bool CollectItem(LibItem item)
	{
		CargoBay_InvItemController cargo = cargoDevice;
		if (cargo == null || !cargo.CheckPlace(item.ident, 1))
			return false;
		return cargo.CollectItem(item.ident, 1, true);
	}

	public void addFuel(float amount)
	{
		fuelLevel = Mathf.Clamp01(fuelLevel + amount);
	}

	public void addEnergy(float amount)
	{
		energyLevel = Mathf.Clamp01(energyLevel + amount);
	}

	public void useFuel(float amount)
	{
		fuelLevel = Mathf.Max(fuelLevel - amount, 0f);
	}

	public void setFuel(float level)
	{
		fuelLevel = Mathf.Clamp01(level);
	}

	public void hideShip()
	{
		setActive(false);
		setVisible(false);
	}

	/// <summary>
	/// Shows the ship in a colour; makeActive hands it to the player (the end of the landing zone's
	/// receiving), and the first time that starts the mission's devices.
	/// </summary>
	public void showShip(Color color, bool makeActive)
	{
		setVisible(true);
		setColor(color);
		setActive(makeActive && !isGameOver);
		if (shipIsActive && !isPrepared)
		{
			isPrepared = true;
			prepareDevices();
		}
	}

	public void setColor(Color color)
	{
		foreach (SpriteRenderer sr in gameObject.GetComponentsInChildren<SpriteRenderer>())
			sr.color = color;
	}

	/// <summary>
	/// Moves the ship in the plane, keeping its depth.
	/// </summary>
	public void setPosition(Vector2 position)
	{
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	public void setIntegrator(bool isOn)
	{
		isIntegrator = isOn;
	}

	/// <summary>
	/// A touch fires the toggled-on tapable devices (the laser) at the touched point; otherwise, with
	/// the touch pad, it starts steering from the ship's current velocity.
	/// </summary>
	public void onTouchScreen(PointerEventData data)
	{
		if (!shipIsActive)
			return;

		Camera cam = Camera.main;
		float pixelsPerUnit = (Screen.height / 2f) / cam.orthographicSize;
		Vector2 fromCentre = data.position - new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 worldPos = (Vector2)cam.transform.position + fromCentre / pixelsPerUnit;

		bool isTapped = false;
		foreach (InvItem ii in GameControl.control.playerData.inventory.getAllItems().Values)
		{
			if (ii.is_toggledOn && ii.con.IsTapable())
			{
				ii.con.TapAction(data.position, worldPos);
				isTapped = true;
			}
		}

		if (!isTapped && GameControl.control.currentControllerDevice == GameControllerDevice.JoystickTouchPad)
			touchPad.OnPointerDown(data, GetComponent<Rigidbody2D>().velocity / touchPadScale);
	}

	void setActive(bool isActive)
	{
		shipIsActive = isActive;
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = Vector2.zero;
		rb.gravityScale = isActive ? initialGravity : 0f;
		engines.Reset(engineResponse);
	}

	void setVisible(bool isVisible)
	{
		foreach (SpriteRenderer sr in gameObject.GetComponentsInChildren<SpriteRenderer>())
			sr.enabled = isVisible;
		GetComponent<PolygonCollider2D>().enabled = isVisible;
	}

	/// <summary>
	/// The start of the mission: an empty cargo bay, and every item of the inventory prepared
	/// (charges refilled, the lamp hooked to PeripheralUpdate) and its toggle state applied, then shown.
	/// </summary>
	void prepareDevices()
	{
		CargoBay_InvItemController cargo = cargoDevice;
		if (cargo != null)
			cargo.Clear();
		foreach (InvItem ii in GameControl.control.playerData.inventory.getAllItems().Values)
		{
			ii.con.Prepare();
			ii.con.UpdateStatus();
		}
		// The fast panel shows the refilled charges.
		Camera.main.GetComponent<MainScene>().controlPanel.GetComponent<ControlPanelController>().ShowFastPanel();
	}
}
