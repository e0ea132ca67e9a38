/*
 * Cycles nSprite on the SpriteRenderer, moving one frame each time the accumulated time passes 0.1
 * seconds and wrapping back to the first sprite; an empty array leaves the renderer untouched.
 */
using UnityEngine;

public class AnimaControy : MonoBehaviour
{
    public Sprite[] nSprite;
    int showIndex = 0;
    float dicTime;
    float playSpeed = 0.1f;
    void Awake()
    {

    }

    void Update()
    {
        if (nSprite.Length < 1)
        {
            return;
        }
        dicTime += Time.deltaTime;
        if (dicTime > playSpeed)
        {
            dicTime = 0;
            PlayAnima();
        }
    }

    public void PlayAnima()
    {
        if (showIndex > nSprite.Length - 1)
        {
            showIndex = 0;
        }
        transform.GetComponent<SpriteRenderer>().sprite = nSprite[showIndex];
        showIndex++;
    }
}
