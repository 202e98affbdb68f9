/*
 * Each late update sets this image's alpha to the target's alpha times the alpha it had in Awake,
 * e.g. 0.5 times 0.8 gives 0.4; enabling first zeroes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopySpriteAlpha : MonoBehaviour
{
	public Image targetSprite;
	public Image sprite;
	float scaleFactor;

    void Awake ()
    {
		scaleFactor = sprite.color.a;
    }

    void OnEnable ()
    {
        if (sprite)
        {
            Color spriteColor = sprite.color;
            spriteColor.a = 0;
            sprite.color = spriteColor;
        }
    }

	void LateUpdate ()
    {		
		Color spriteColor = sprite.color;

		spriteColor.a = targetSprite.color.a * scaleFactor;

		sprite.color = spriteColor;
	}

	[ContextMenu("CacheImage")]
	public void CacheImage()
	{
		sprite = GetComponent<Image>();
	}
}
