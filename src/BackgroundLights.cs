/*
 * Turns a group of light sprites on only while the background cycle is between 0.35 and 0.6 of its
 * normalized time. Each light gets a random colour from randomColors, or keeps its own colour,
 * with a fixed alpha. After Start sets the initial state, Update changes one randomly picked light
 * at random intervals, so lights switch on or off one by one rather than all at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundLights : MonoBehaviour
{
    public SpriteRenderer[] lightSprites;
    public Background background;
    [Range(0f, 1f)]
    public float alpha;
    public List<Color> randomColors;
    public float timeRandMin = 0.2f;
    public float timeRandMax = 2;
    private float delayTimer;

    void Start()
    {
        var normalizedTime = background.GetNormalizedTime();
        var lightsOn = (normalizedTime > 0.35f && normalizedTime < 0.6f);
        for (int i = 0; i < lightSprites.Length; i++)
        {
            Color color;
            if (randomColors.Count != 0)
            {
                color = randomColors[UnityEngine.Random.Range(0, randomColors.Count)];
            }
            else
            {
                color = lightSprites[i].color;
            }
            color.a = alpha;
            lightSprites[i].color = color;
            lightSprites[i].enabled = lightsOn;
        }
    }

    void Update()
    {
        var normalizedTime = background.GetNormalizedTime();
        var lightsOn = (normalizedTime > 0.35f && normalizedTime < 0.6f);
        // delayTimer starts at 0, so a light is updated on the first frame; later waits fall
        // between timeRandMin and timeRandMax seconds.
        delayTimer -= Time.deltaTime;
        if (delayTimer <= 0)
        {
            var index = UnityEngine.Random.Range(0, lightSprites.Length);
            lightSprites[index].enabled = lightsOn;
            delayTimer = UnityEngine.Random.Range(timeRandMin, timeRandMax);
        }
    }

    public void Cache()
    {
        lightSprites = transform.GetComponentsInChildren<SpriteRenderer>();
    }
}
