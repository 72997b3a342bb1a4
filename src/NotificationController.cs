/*
 * Shows floating text messages that rise and fade out. NotificationController.addNotification
 * spawns a copy of the prefab under itself, and a TextNotification holds that copy's colors, path
 * and progress. Each frame, the controller steps every notification and destroys those whose
 * progress has passed 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextNotification {
    public GameObject gameObject;
    public float step;
    public Vector2 offset;
    public Vector2 finalPos;
    public float lifeTime;

    /// <summary>
    /// Fraction of the lifetime after which the text starts fading.
    /// </summary>
    public float alphaStepPoint=0.7f;

    public TextNotification() {
        
    }

    public void init(GameObject go, string str, NotificationColor nc, Vector2 ofs, Vector2 fPos, float maxTime) {
        this.gameObject = go;
        this.offset = ofs;
        this.finalPos = fPos;
        this.lifeTime = maxTime;
        this.step = 0;
        // The colors come from getColors: index 0 is the text color and index 1 is the outline
        // color.
        Color[] clrs = getColors(nc);
        this.gameObject.GetComponent<Text>().text = str;
        this.gameObject.GetComponent<Text>().color = clrs[0];
        this.gameObject.GetComponent<Outline>().effectColor = clrs[1];
        this.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(offset.x, offset.y, 0);
    }

    /// <summary>
    /// Each known NotificationColor maps to a fixed pair of text and outline colors. Any other
    /// value gets the default pair.
    /// </summary>
    public Color[] getColors(NotificationColor nc) {
        Color[] res =  new Color[2];
        switch(nc) {
            case NotificationColor.Blue:
                res[0] = MyColor.fromHexAlpha(0x72ADFFFF);
                res[1] = MyColor.fromHexAlpha(0x00238AFF);
                break;
            case NotificationColor.Red:
                res[0] = MyColor.fromHexAlpha(0xFF7272FF);
                res[1] = MyColor.fromHexAlpha(0x8A0000FF);
                break;
            case NotificationColor.Yellow:
                res[0] = MyColor.fromHexAlpha(0xFFFF72FF);
                res[1] = MyColor.fromHexAlpha(0x343400FF);
                break;
            default:
                res[0] = MyColor.fromHexAlpha(0xFFFFFFFF);
                res[1] = MyColor.fromHexAlpha(0x232323FF);
                break;
        }

        return res;
    }

    public bool Update() {
        if (step < 1) {
            // Cubic easing that starts at 0.125/3.375 ≈ 0.037 of the way along the path and
            // reaches 1 at step 1. For example, step 0.5 gives 1/3.375 ≈ 0.296.
            float ex = (0.5f+step)*(0.5f+step)*(0.5f+step)/(1.5f*1.5f*1.5f);
            Vector2 lv = Vector2.Lerp(offset, finalPos, ex);
            gameObject.GetComponent<RectTransform>().localPosition = new Vector3(lv.x, lv.y, 0);
            if (step >= alphaStepPoint) {
                Color c = gameObject.GetComponent<Text>().color;
                // Alpha falls linearly from 1 at step 0.7 to 0 at step 1. For example, step 0.85
                // gives 1 - 0.15/0.3 = 0.5.
                gameObject.GetComponent<Text>().color = new Color(c.r, c.g, c.b, 1 - (step-alphaStepPoint)/(1-alphaStepPoint));
            }

            // Progress advances by frame time over lifeTime, so a 3 s lifetime takes about 3 s.
            // The return value is decided after this increment.
            step += Time.deltaTime/lifeTime;
            if (step > 1) {
                return false;
            } else {
                return true;
            }
        } else {
            return false;
        }
    }

}

/// <summary>
/// Owns the live notifications and drives them from its own Update.
/// </summary>
public class NotificationController : MonoBehaviour {
    public GameObject tnPrefab;
    public List<TextNotification> ntObjects;
    public float initialY=0.5f;
    public float maxY=4.0f;
    public float maxTime=3.0f;

    public NotificationController() {
    }

    void Awake() {
        this.ntObjects = new List<TextNotification>();
    }

    void Start() {
    }

    void Update() {
        if (this.ntObjects.Count > 0) {
            // Finished notifications are gathered first and removed after the loop, because
            // removing items from ntObjects while iterating over it with foreach would throw.
            List<TextNotification> toDelete = new List<TextNotification>();
            foreach (TextNotification tn in ntObjects) {
                if (!tn.Update()) {
                    toDelete.Add(tn);
                }
            }
            if (toDelete.Count>0) {
                for(int i = 0; i < toDelete.Count; i++) {
                    DestroyObject(toDelete[i].gameObject);
                    ntObjects.Remove(toDelete[i]);
                }
            }
        }
    }

    /// <summary>
    /// The text starts initialY above the given offset and rises to maxY above it over maxTime
    /// seconds. Only the x and y of baseOffset are used.
    /// </summary>
    public void addNotification(string text, NotificationColor nc, Vector3 baseOffset) {
        TextNotification tn = new TextNotification();
        GameObject go = Instantiate(tnPrefab);
        go.GetComponent<Transform>().SetParent(this.gameObject.transform);
        tn.init(go,text,nc,new Vector2(baseOffset.x,baseOffset.y+this.initialY),new Vector2(baseOffset.x,baseOffset.y+this.maxY),this.maxTime);
        this.ntObjects.Add(tn);
    }
}
