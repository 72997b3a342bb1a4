using UnityEngine;
using System.Collections.Generic;

public class Boom : MonoBehaviour {
	public delegate void OnHiddenEvent();
	public event OnHiddenEvent OnHidden;// Our callbacks
		
	
	public GameObject boomObjectLight;// The light of the Boom object
	public GameObject boomObjectAudio1;// The audio source
	public GameObject boomObjectAudio2;// The audio source
	
	public GameObject distortion;// The distortion effect
	
	
	
	// Each part of the ship
	public GameObject dronPart1;
	public GameObject dronPart2;
	public GameObject dronPart3;
	public GameObject dronPart4;
	public GameObject dronPart5;
	public GameObject dronPart6;
	public GameObject dronPart7;
	
	// Default parameters
	private float spawnTime = 0.21f;	// Time when parts of the ship are instantiated
	private float boomStartTime = 0.16f;// Time when the animation started
	private float maxTime = 5f;			// Time when animation ended
	
	private float hideTime = 0.2f;		// Time when OnHiddenEvent is called
	
	private float maxZoom = 40f;		// Default zoom size
	private float maxTimeDistortion = 2f; // Max time for distortion effect visibility
	private float timeToLowerZoom = 0.8f; // Time when the zoom starts to lower
	
	private float boomForce = 100f;		// Applied force
	private float boomRadius = 8f;		// Radius of the applied force
	
	// Other stuff
	private bool isPartsSpawned = false;
	private bool isHiddenCalled = false;
	protected List<GameObject> objectsInside;	// List of objects inside force radius
	
	
	// A list of our triggers
	public void OnTriggerEnter2D(Collider2D other){
		GameObject g=other.gameObject;
		// Only bodies with a Rigidbody2D are tracked, because FixedUpdate can push nothing else.
		if (g.GetComponent<Rigidbody2D>()!=null)
			if (!objectsInside.Contains(g))
				objectsInside.Add(g);
		}
	public void OnTriggerExit2D(Collider2D other){
		GameObject g=other.gameObject;
		if (g.GetComponent<Rigidbody2D>()!=null)
			if (objectsInside.Contains(g))
				objectsInside.Remove(g);
		}
	
	// Called when object is created
	void Awake () {
		objectsInside=new List<GameObject>();
		// The animator stays idle until StartBoom sets BoomTime to 1.
		GetComponent<Animator>().SetFloat("BoomTime", 0);
		boomObjectLight.GetComponent<SFLight>().enabled=false;
		isHiddenCalled=false;
		
	}
	
	// Called first frame of object life (after Awake)
	void Start () {
		distortion.GetComponent<DistortionShaderPack.RenderTextureCamera>().RecreateRenderTexture();
	}
	
	// A method which permits to change distortion and zoom values
	public void SetDistortionStrengthAndZoom(float strength,float zoom){
		// sharedMaterials are edited, so every renderer using these materials gets the same
		// distortion strength.
		var materials = distortion.GetComponent<Renderer>().sharedMaterials;
		int material_index;
		for (material_index = 0; material_index < materials.Length; material_index++)
		{
			if(materials[material_index].HasProperty("_DistortionStrength"))
				materials[material_index].SetFloat("_DistortionStrength", strength);
		}
		distortion.transform.localScale=new Vector3(zoom,zoom,1f);
	}
	
	// Called to start the boom
	public void StartBoom(){
		GetComponent<Animator>().SetFloat("BoomTime", 1);
		
		if (Random.value>0.5)
			boomObjectAudio1.GetComponent<AudioSource>().Play();
		else
			boomObjectAudio2.GetComponent<AudioSource>().Play();
		
		boomObjectLight.GetComponent<SFLight>().enabled=false;
		boomStartTime = Time.time;
		isHiddenCalled=false;
		SetDistortionStrengthAndZoom(0,0.1f);
	}
	
	// Called every frame
	void Update (){
		// boomStartTime starts at 0.16 and only becomes Time.time in StartBoom, so this guard is
		// always true; the explosion runs from 0.16 s of game time even if StartBoom is never
		// called.
		if (boomStartTime>0.01f){
		
		float delta = Time.time-boomStartTime;
		
		if (delta<maxTime){
			// OnHidden fires once per StartBoom at 0.2 s, before the parts appear at 0.21 s, so
			// listeners can hide the ship before the debris shows.
			if (delta>hideTime && !isHiddenCalled){
				if (OnHidden!=null)
					OnHidden();
				isHiddenCalled = true;
			}
			
			// isPartsSpawned is never reset, so the seven parts are created at most once per Boom
			// object.
			if (delta>spawnTime && !isPartsSpawned){
				// Create parts
				Transform scene=Camera.main.GetComponent<MainScene>().sceneObjects.transform;
				Instantiate(dronPart1, new Vector3(-1.35f,0.34f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart2, new Vector3(1.25f,0.26f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart3, new Vector3(-0.83f,-0.9f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart4, new Vector3(0.76f,-0.98f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart5, new Vector3(-0.05f,-0.88f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart6, new Vector3(-0.28f,0.3f,0) + transform.position, Quaternion.identity, scene);
				Instantiate(dronPart7, new Vector3(0.49f,0.16f,0) + transform.position, Quaternion.identity, scene);
				isPartsSpawned=true;
			}
			
			// Change color and brightness
			Color newColor;
			float newIntensity;
			if (delta<0.5f){
				newColor = new Color(1,0.94f,0.46f,1);
				newIntensity = 4;
			} else {
				// After 0.5 s the colour fades linearly to the darker tone and the intensity falls
				// to 0 at maxTime; at 2.75 s the fraction is 0.5 and the intensity 2.
				newColor = Color.Lerp(new Color(1,0.94f,0.46f,1),new Color(0.57f,0.152f,0,1),(delta-0.5f)/(maxTime-0.5f));
				newIntensity = 4*(1f-(delta-0.5f)/(maxTime-0.5f));
			}
			
			boomObjectLight.GetComponent<SFLight>().color=newColor;
			boomObjectLight.GetComponent<SFLight>().intensity=newIntensity;
			boomObjectLight.GetComponent<SFLight>().enabled=true;
			
			// Set distortion
			if (delta>maxTimeDistortion){
				SetDistortionStrengthAndZoom(0,0.1f);
			} else {
				// Strength runs from -0.5 at the start to 0 at maxTimeDistortion; zoom rises to 40
				// at 0.8 s and falls back to 0 at 2 s, so it is 20 at 1.4 s.
				float newDistortion = -0.5f*(1f-delta/maxTimeDistortion);
				float newZoom;
				if (delta<timeToLowerZoom)
					newZoom = maxZoom*delta/timeToLowerZoom;
				else
					newZoom = maxZoom*(1f-(delta-timeToLowerZoom)/(maxTimeDistortion-timeToLowerZoom));
					
				SetDistortionStrengthAndZoom(newDistortion,newZoom);				
			}
		} else {
			// Destroy
			boomObjectLight.GetComponent<SFLight>().enabled=false;
			// Zeroing boomStartTime stops Update and FixedUpdate from doing any more work before
			// Destroy takes effect.
			boomStartTime=0;
			Destroy(gameObject);
		}
		
		}
	}
	
	// Called every physics step
	void FixedUpdate (){
		if (objectsInside.Count>0&&boomStartTime>0.01f){
			float delta = Time.time-boomStartTime;
			// The push is applied only between 0.2 s and 0.4 s, on every physics step in that
			// window rather than once.
			if (delta<maxTime&&delta>0.2f&&delta<0.4f){
				// Get parameters
				Vector2 currentPos = new Vector2(gameObject.transform.position.x,gameObject.transform.position.y);
				// For each object inside
				foreach (GameObject obj in objectsInside){		
					Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
					if (rb!=null){
						// Calculate
						Vector2 objPos = new Vector2(obj.transform.position.x,obj.transform.position.y);
						// Calc final relative
						Vector2 relative = objPos-currentPos;
						float distance = relative.magnitude;
						// The impulse falls off as the square of the remaining distance: 100 at
						// the centre, 25 at 4 units, 0 from 8 units outward. An object exactly at
						// the centre gets no push because its direction is zero.
						Vector2 final = boomForce*relative.normalized*(Mathf.Pow(Mathf.Clamp01(1f-distance/boomRadius),2));
						// Add force
						rb.AddForce(final,ForceMode2D.Impulse);
					}
				}
			}
		}
	}
	

}
