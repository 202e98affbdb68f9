/*
 * Shows its sprite with a 70% chance. The chance is rolled at start and rolled again on every
 * restart event while the object is active.
 */
using UnityEngine;

public class BackgroundSpriteRandom : MonoBehaviour
{
    public SpriteRenderer sprite;
    void Start()
    {
        Messenger.AddListener<GameplayState>("Gameplay Event", new Callback<GameplayState>(OnGameplayEvent));
        CheckRandom();
    }
    private void CheckRandom()
    {
        sprite.enabled = UnityEngine.Random.Range(0f, 1f) > 0.3f;
    }
    void OnDestroy()
    {
        Messenger.RemoveListener<GameplayState>("Gameplay Event", new Callback<GameplayState>(OnGameplayEvent));
    }
    void OnGameplayEvent(GameplayState state)
    {
        // Destroyed or inactive objects are skipped, so they are not re-rolled.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        switch (state)
        {
            case GameplayState.restart:
                CheckRandom();
                break;
        }
    }
    public void Cache()
    {
        sprite = GetComponent<SpriteRenderer>();
    }
}
