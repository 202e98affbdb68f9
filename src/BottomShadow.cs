/*
 * Keeps a shadow strip under the player's x and fades it in as the player comes near.
 */
using UnityEngine;

public class BottomShadow : MonoBehaviour
{
    private SpriteRenderer[] spriteRenderers;
    private Transform playerTransform;

    void Start()
    {
        playerTransform = GameObject.Find("Player").transform;
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
    }

    void Update()
    {
        var position = transform.position;
        position.x = playerTransform.position.x;
        transform.position = position;

        // x matches the player's, so this is the vertical gap (z is ignored). A gap of 1 or more
        // gives alpha 0, 0.4 or less gives 1, and 0.7 gives 0.5.
        var dist = Vector2.Distance(transform.position, playerTransform.position);
        var inversedLerp = Mathf.InverseLerp(1, 0.4f, dist);
        var alphaValue = Mathf.Lerp(0, 1, inversedLerp);

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            var color = spriteRenderers[i].color;
            color.a = alphaValue;
            spriteRenderers[i].color = color;
        }
    }
}
