using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas for scaling current-size pixel canvas to virtual-fixed size canvas.
/// Most difficult part of this class is recalculation UI element coordinates
/// in a fixed pixel size to UI element coordinates in anchors.
/// 
/// Tested only on fixed height mode.
/// </summary>
public class VirtualPixelCanvas : MonoBehaviour {

    /// <summary>
    /// An event fired after resize of the canvas.
    /// You may use it to recalculate UI elements positions.
    /// </summary>
    public delegate void OnResizeEvent();

    // Parent canvas.
    public GameObject rootCanvas; 

    // Whether to automatically set virtual screen width.
    public bool isAutoWidth;

    // Width and height of virtual screen.
    public float vPixelWidth;
    public float vPixelHeight;

    protected Vector2 oldScreenSize;

    public event OnResizeEvent OnResize;

    void Start () {

        // Record the starting size before the first Resize so that Update does not see a change
        // and resize again on the first frame.
        oldScreenSize = new Vector2(Screen.width, Screen.height);
        Resize();
    }

    void Update() {
        // Screen sizes are integers, so comparing them with the stored floats is exact.
        if (Screen.width != oldScreenSize.x || Screen.height != oldScreenSize.y) {
            oldScreenSize = new Vector2(Screen.width, Screen.height);
            Resize();            
        }
    }

    public void Resize() {
        Rect realCoords = getRealPixelCoords();
        if (isAutoWidth) {
            // Keeps the real aspect ratio at the fixed virtual height. For example, a 1920x1080
            // real rect with vPixelHeight 720 gives vPixelWidth 1280. OnResize is raised only in
            // auto-width mode.
            vPixelWidth = realCoords.width * vPixelHeight / realCoords.height;
            if (OnResize != null) OnResize();
        }
    }

    /// <summary>
    /// Returns scaled coordinates of canvas.
    /// </summary>
    public Rect getRealPixelCoords() {
        Vector3 scale = rootCanvas.GetComponent<RectTransform>().localScale;

        Rect r = GetComponent<RectTransform>().rect;
        // Rect is in local units, so it is multiplied by the root canvas scale to get screen
        // pixels.
        Rect realRect = new Rect(r.x * scale.x, r.y * scale.y, r.width * scale.x, r.height * scale.y);

        return realRect;
    }

    /// <summary>
    /// Converts fixed pixel coordinates of specified element in this canvas to current-resized pixel coordinates.
    /// </summary>
    public Rect convertToRealPixels(Rect coords) {
        Rect realCoords = getRealPixelCoords();

        // With real width 1920 and vPixelWidth 1280, virtual x 100 becomes 150, then the rect's
        // own x is added.
        return new Rect(coords.x * realCoords.width / vPixelWidth + realCoords.x,
            coords.y * realCoords.height / vPixelHeight + realCoords.y,
            coords.width * realCoords.width / vPixelWidth,
            coords.height * realCoords.height / vPixelHeight);
    }

    /// <summary>
    /// Returns coordinates of resized UI element relative to this canvas.
    /// </summary>
    public Rect getPixelCoords(GameObject element) {
        Transform canvasTransform = this.gameObject.transform;
        Transform elementTransform = element.transform;


        Vector2 anchorMin = elementTransform.rectTransform().anchorMin;
        Vector2 anchorMax = elementTransform.rectTransform().anchorMax;

        elementTransform = elementTransform.parent;

        // Each parent maps the child's anchor range into its own range, up to this canvas. Only
        // anchors are read, so the result matches layouts whose offsets are zero.
        while (elementTransform != canvasTransform) {
            if (elementTransform == null) {
                // An element outside this canvas yields an empty rect instead of walking past the
                // root.
                Debug.Log("Wrong parent of element");
                return new Rect(0, 0, 0, 0);
            }

            Vector2 parentAnchorMin = elementTransform.rectTransform().anchorMin;
            Vector2 parentAnchorMax = elementTransform.rectTransform().anchorMax;

            // For example, child anchorMin.x 0.5 inside parent anchors 0.2..0.6 gives 0.2 + 0.4 *
            // 0.5 = 0.4.
            float minxX = (parentAnchorMax.x - parentAnchorMin.x) * anchorMin.x + parentAnchorMin.x;
            float minyY = (parentAnchorMax.y - parentAnchorMin.y) * anchorMin.y + parentAnchorMin.y;

            anchorMin.x = minxX;
            anchorMin.y = minyY;

            float amxX = (parentAnchorMax.x - parentAnchorMin.x) * anchorMax.x + parentAnchorMin.x;
            float amyY = (parentAnchorMax.y - parentAnchorMin.y) * anchorMax.y + parentAnchorMin.y;

            anchorMax.x = amxX;
            anchorMax.y = amyY;
            
            elementTransform = elementTransform.parent;
        }


        Rect resizedRect = new Rect(anchorMin.x * vPixelWidth, anchorMin.y * vPixelHeight,
            (anchorMax.x - anchorMin.x) * vPixelWidth,
            (anchorMax.y - anchorMin.y) * vPixelHeight);

        return resizedRect;
    }

    /// <summary>
    /// Converts pixel coordinates of UI element to anchor values.
    /// </summary>
    public void setElementRelativePosition(GameObject element, Vector2 pos, Vector2 size) {
        RectTransform rt = element.GetComponent<RectTransform>();
        Transform canvasTransform = this.transform;

        Transform parentTransform = element.GetComponent<Transform>().parent;
        Rect coords;
        if (parentTransform != null && parentTransform != canvasTransform) {
            // If parent transform is specified, then it will calculate size of parent
            // to calculate correctly coordinates of new element to avoid accumulation of float errors.
            coords = getPixelCoords(parentTransform.gameObject);
        } else {
            coords = new Rect(0, 0, vPixelWidth, vPixelHeight);
        }
        
        // Anchors are fractions of the parent's virtual rect. With the parent at x 100 and width
        // 400, pos.x 200 gives 0.25. A parent of zero width or height divides by zero.
        rt.anchorMin = new Vector2((pos.x - coords.x) / coords.width,
                                   (pos.y - coords.y) / coords.height);
        rt.anchorMax = new Vector2((pos.x + size.x - coords.x) / coords.width,
                                   (pos.y + size.y - coords.y) / coords.height);

        rt.pivot = new Vector2(0.5f, 0.5f);
        // Zero offsets make the rect follow the anchors alone, which is what getPixelCoords
        // assumes.
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.localScale = new Vector3(1, 1, 1);
    }
}
