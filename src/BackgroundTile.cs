/*
 * Groups backdrop sprites. Setup places each one through BackgroundSprite.Position, Update ticks
 * them every frame, and Restart is passed on to them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BackgroundTile : MonoBehaviour
{
    public Vector2 zRange;
    public BackgroundSprite[] backgroundSprites;
    public bool randomizePositions = true;


    public void Setup()
    {
        if (randomizePositions)
        {
            for (int i = 0; i < backgroundSprites.Length; i++)
            {
                // z is drawn relative to the tile's own depth; a tile at z 10 with zRange (0, 5)
                // puts its sprites between 10 and 15.
                var z = UnityEngine.Random.Range(transform.position.z + zRange.x, transform.position.z + zRange.y);
                var position = backgroundSprites[i].transform.position;
                position.z = z;
                backgroundSprites[i].Position(position);
            }
        }
        else
        {
            for (int i = 0; i < backgroundSprites.Length; i++)
            {
                // Without randomizing, each sprite keeps its position but still gets its alignment
                // and start position from Position.
                var position = backgroundSprites[i].transform.position;
                backgroundSprites[i].Position(position);
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < backgroundSprites.Length; i++)
        {
            backgroundSprites[i].Tick();
        }
    }

    public void Restart()
    {
        for (int i = 0; i < backgroundSprites.Length; i++)
        {
            backgroundSprites[i].Restart();
        }
    }

    public void Cache()
    {
        backgroundSprites = GetComponentsInChildren<BackgroundSprite>();
    }
}
