/*
 * Keeps a UI element on the pointer by converting the screen pointer position into the local space
 * of the object named "Canvas". On Android and iPhone it moves only while a finger is down, so it
 * rests at the last touch point. On other platforms it follows every frame. OperationControl aims
 * selection arrows at this element.
 */
using UnityEngine;

public class MosePositonControy : MonoBehaviour {

    RectTransform myRect;
    RectTransform canvasRect;
    bool isSJ;

    void Start() {
         myRect = transform.GetComponent<RectTransform>();
         canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            isSJ = true;
        }
    }

    // Update is called once per frame
    void Update() {
        if (isSJ) {
            if (Input.touchCount >= 1) {
                Vector2 localPos;
                // The null camera maps points correctly for a Screen Space Overlay canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, null, out localPos);
                transform.localPosition = localPos;
            }
        } else {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, null, out localPos);
            transform.localPosition = localPos;
        }
    }
}
