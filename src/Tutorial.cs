/*
 * Drives the tutorial overlay: sets the "HasJumped" animator flag once the score reaches 1, and
 * destroys the overlay once the session count passes 1.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    Animator tutorialAnimator;
    RectTransform rectTransform;
    bool hasJumped;

    // Use this for initialization
    void Start()
    {
        tutorialAnimator = this.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (MonetizationManager.Instance.sessionCount > 1)
        {
            // Destroy waits until the end of the frame, so the rest of this Update still runs.
            TutorialComplete();
        }

        if (GameplayManager.Instance.GetScore() >= 1 && !hasJumped)
        {            
            tutorialAnimator.SetBool("HasJumped", true);
            // Flag makes sure the animator bool is set only once.
            hasJumped = true;
        }
    }

    public void TutorialComplete()
    {
        GameObject.Destroy(this.gameObject);
    }
}
