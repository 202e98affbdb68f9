/*
 * Measures frame rate while the session count is at most 1 and turns on energy saving when the
 * frame rate is low. After four seconds of active play it averages over three more seconds of
 * play. At the next menu or popup it sets conserveEnergy if the mean is 45 or lower, then removes
 * itself.
 */
using UnityEngine;

public class FpsChecker : MonoBehaviour
{
    private int frames = 0;
    private float currentAvgFPS = 0f;
    private bool isDone = false;
    private float startTimer = 4f;
    private float calculateTimer = 3f;

    void Start()
    {
        int sessionCount = MonetizationManager.Instance.sessionCount;

        if (sessionCount > 1)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        bool isKindaIdling = UIManager.Instance.IsAnyMenuActive() || UIManager.Instance.IsAnyMenuInTransition() || UIManager.Instance.IsAnyPopupActive();

        if (isDone && isKindaIdling)
        {
            if (currentAvgFPS <= 45f)
            {
                GameManager.Instance.conserveEnergy = true;
            }
            Destroy(gameObject);
        }
        else
        {
            if (startTimer > 0 && GameplayManager.Instance.GetState() == GameplayState.playing && isKindaIdling == false)
            {
                startTimer -= Time.deltaTime;
            }

            if (startTimer <= 0 && GameplayManager.Instance.GetState() == GameplayState.playing && isKindaIdling == false)
            {
                float currentFPS = 1f / Time.deltaTime;
                frames++;
                // Running mean over frames: e.g. 60 fps on frame 1 then 30 fps on frame 2 gives 60
                // + (30 - 60) / 2 = 45.
                currentAvgFPS += (currentFPS - currentAvgFPS) / frames;

                calculateTimer -= Time.deltaTime;

                if (calculateTimer <= 0)
                {
                    isDone = true;
                }
            }
        }     
    }
}
