/*
 * Controls a bomb that anchors itself on contact and then blinks. The bomb installs on its first
 * collision, or in Update when isProximity is set. Installing plays the landing sound and switches
 * the body to high drag with no gravity. Update detects a change of the installed flag one frame
 * later and raises OnInstalledState. It also sets the light and sprite colors each frame.
 */
using UnityEngine;

public class NuclearBombController : MonoBehaviour {
    float startTime;

    float maxSelfMinedTime;
    bool selfMineInstalled;

    public bool isProximity;

    public GameObject landingSound;

    public delegate void OnInstalledStateEvent(bool state);
    public event OnInstalledStateEvent OnInstalledState;

    public GameObject proximityDetector;

    public GameObject mineLight, lights;

    /// <summary>
    /// The last installed state that was reported, compared each frame so the event fires only when
    /// the state changes.
    /// </summary>
    bool oldSelfMineInstalled;

    public void OnCollisionEnter2D(Collision2D collision) {
        if (!selfMineInstalled) installMine();
    }

    void Start() {
        this.maxSelfMinedTime = 0f;
        this.selfMineInstalled = false;
        this.oldSelfMineInstalled = false;
        this.startTime = Time.time;
    }

    void Update() {
        if ((!selfMineInstalled) && isProximity) installMine();
        if (this.oldSelfMineInstalled != this.selfMineInstalled) {
            if (this.OnInstalledState != null) this.OnInstalledState(this.selfMineInstalled);
            this.oldSelfMineInstalled = this.selfMineInstalled;
        }

        Color c = new Color(1f,1f,1f,1f);
        Color bc = new Color(1f, 1f, 1f, 1f);
        float bi = 1f;
        bool bb = true;

        if (selfMineInstalled) {
            // Time since Start wraps every second. For the first 0.1 s of each second the light is
            // bright red at full intensity, then it dims to 0.2. For example, 3.05 s after Start
            // gives 0.05, which is bright.
            float cc = Mathf.Repeat(Time.time - startTime, 1f);
            if (cc < 0.1f) {
                c = new Color(1f,0,0,1f);
                bc = new Color(1f,0,0,1f);
                bi = 1f;
            } else {
                c = new Color(1f, 0, 0.2f, 1f);
                bc = new Color(1f, 0, 0.2f, 0.2f);
                bi = 0.2f;
            }
        } else {
            c = new Color(0.2f, 0, 0.2f, 1f);
            bc = new Color(0.2f, 0, 0.2f, 0.5f);
            bi = 1f;
        }

        mineLight.GetComponent<SFLight>().color = c;
        mineLight.GetComponent<SFLight>().intensity = bi;
        // bb is never changed from true, so the light is enabled on every frame.
        mineLight.GetComponent<SFLight>().enabled = bb;

        mineLight.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);

        lights.GetComponent<SpriteRenderer>().color = bc;
    }

    public bool isInstalled() {
        return this.selfMineInstalled;
    }

    /// <summary>
    /// An installed bomb gets drag 1 and no gravity, so it stays put. Otherwise it falls with
    /// gravity 1 and drag 0.1.
    /// </summary>
    public void showMineMode() {
        if (selfMineInstalled) {
            GetComponent<Rigidbody2D>().drag = 1f;
            GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        } else {
            GetComponent<Rigidbody2D>().drag = 0.1f;
            GetComponent<Rigidbody2D>().gravityScale = 1f;
        }
    }

    /// <summary>
    /// maxSelfMinedTime is set but not read anywhere.
    /// </summary>
    public void selfMine() {
        // This reapplies the physics for the current state without changing selfMineInstalled.
        this.maxSelfMinedTime = Time.time + 20f;
        showMineMode();
    }

    /// <summary>
    /// Sets the flag before applying physics, so showMineMode picks the installed settings.
    /// </summary>
    private void installMine() {
        this.landingSound.GetComponent<AudioSource>().Play();
        selfMineInstalled = true;
        showMineMode();
    }
}
