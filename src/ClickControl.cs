/*
 * Moves a marker sprite under the pointer while a mouse button is held, but only when
 * DataConfig.isSuspend is set; releasing the button clears the flag and hides the sprite.
 */
using UnityEngine;

public class ClickControl : MonoBehaviour
{
    public static ClickControl nInstace;

    SpriteRenderer myRender;
    public bool isClick = false;
    void Awake()
    {
        myRender = transform.GetComponent<SpriteRenderer>();
        nInstace = this;
    }

    public void InitData()
    {
        isClick = false;
        myRender.enabled = false;
    }

    void OnGUI()
    {
        if (DataConfig.isSuspend)
        {
            if (Event.current.type == EventType.MouseDown)
            {
                isClick = true;
            }
            if (Event.current.type == EventType.MouseUp)
            {
                isClick = false;
                InitData();
            }
            if (isClick)
            {
                UpdateTPosition();
            }
        }
    }
    public void UpdateTPosition()
    {
        // GUI event coordinates count y downward from the top, so after conversion y is negated
        // and z is set to 0 to keep the marker on the 2D plane.
        transform.position = Camera.main.ScreenToWorldPoint(Event.current.mousePosition);
        transform.position = new Vector3(transform.position.x, -transform.position.y, 0);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.LogError("~~~~~~Click");
    }
}
