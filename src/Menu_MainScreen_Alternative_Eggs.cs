/*
 * Drives a main-screen panel with a fixed row of egg slots. It copies the slot data from
 * MonetizationManager.GetEggs onto each serialized Egg entry by index. Setup spawns any missing
 * egg and nest prefabs under each slot, queues one opening animation per new egg and sets the buy
 * controls, then runs Update once so the labels are right before the first frame. Update re-reads
 * the slots every frame, spawns or destroys egg models as slots fill or empty, counts down the
 * timer label and switches the slot animator between waiting, hatchable and purchaseable. Click
 * handlers find the pressed slot with FindClickedEgg and hand it to MonetizationManager before
 * opening the next screen, and OnDisable destroys the spawned models and clears the animation
 * flags.
 */
using Noodle;

using System;

using UnityEngine;

public class Menu_MainScreen_Alternative_Eggs : Menu_MainScreen_Alternative
{
    /// <summary>
    /// Holds one slot's objects. The public references are set in the inspector and the hidden ones
    /// are filled at runtime. The play* and randomizeIdle flags queue a one-time egg animation that
    /// Update consumes.
    /// </summary>
    [System.Serializable]
    public class Egg
    {
        public GameObject root;
        public GameObject buyButton;
        public TMPro.TextMeshProUGUI buyWithCoinsLabel;
        public ParticleSystem skipTimeParticle;
        public RectTransform eggRoot;
        public Animator eggSlotAnimator;
        public TMPro.TextMeshProUGUI timerLabel;
        public bool playJustBought;
        public bool playReadyToHatch;
        /// <summary>
        /// Set after the ready-to-hatch trigger fires. Update keeps setting playReadyToHatch while
        /// the egg is hatchable, so this flag stops the trigger repeating every frame. Only
        /// OnDisable clears it.
        /// </summary>
        public bool playedReadyToHatchOnce;
        public bool randomizeIdle;

        [HideInInspector]
        public Animator eggInstance;
        [HideInInspector]
        public GameObject nestInstance;
        [HideInInspector]
        public MonetizationManager.EggSlot eggInfo;
        /// <summary>
        /// Remaining seconds seen by the previous Update. Both values are rounded before comparing,
        /// so the timer label is redrawn at most once per displayed second.
        /// </summary>
        [HideInInspector]
        public double lastSecondsLeft;
    }

    /// <summary>
    /// Index of the slot last matched by FindClickedEgg; the click handlers read it right after the
    /// match.
    /// </summary>
    int usedEggIndex = 0;
    /// <summary>
    /// Slot i pairs with element i of GetEggs, so the manager must return at least this many slots.
    /// </summary>
    public Egg[] eggs = new Egg[3];

    public override void Setup()
    {
        MonetizationManager.EggSlot[] eggsInfo = MonetizationManager.Instance.GetEggs();
        int activeEggs = MonetizationManager.Instance.GetEggsActive(true);

        // Buy buttons show only if more characters remain locked than eggs are active. For
        // example, 5 locked with 3 active eggs gives 2 > 0 and shows them, while 3 locked with 3
        // active hides them.
        bool charactersToBuy = GameManager.Instance.CharactersLeftToUnlock(false) - activeEggs > 0;
        bool haveEnoughCoins = GameManager.Instance.GetCoins() >= MonetizationManager.Instance.regularEggCost;
        bool enoughTimePlayed = MonetizationManager.Instance.tutorialState == MonetizationManager.TutorialState.disabled;

        for(int e = 0; e < eggs.Length; e++)
        {
            eggs[e].eggInfo = eggsInfo[e];
            
            // Runs only when the slot has no live model, so the opening animation is chosen once
            // per spawn. After OnDisable destroys the models, Unity's destroyed-object check makes
            // this test true again.
            if(!eggs[e].eggInstance && eggs[e].eggInfo.eggType != MonetizationManager.EggType.empty)
            {
                CreateEgg(eggs[e]);

                TimeSpan remaining = MonetizationManager.Instance.GetTimeToHatch(eggs[e].eggInfo);
                // Exactly one animation is queued: just purchased comes first, then ready to hatch
                // when no time remains, and otherwise the idle starts at a random point.
                if (eggs[e].eggInfo.justPurchased)
                {
                    eggs[e].playJustBought = true;
                }
                else if(remaining.TotalSeconds <= 0)
                {
                    eggs[e].playReadyToHatch = true;
                }
                else
                {
                    eggs[e].randomizeIdle = true;
                }
            }

            // A nest is spawned once per slot, even for an empty slot, and placed at the slot
            // root's origin with unit scale.
            if (!eggs[e].nestInstance)
            {
                eggs[e].nestInstance = Instantiate(Resources.Load("Gifts/Nest", typeof(GameObject))) as GameObject;
                eggs[e].nestInstance.transform.SetParent(eggs[e].eggRoot);
                eggs[e].nestInstance.transform.localPosition = Vector3.zero;
                eggs[e].nestInstance.transform.localScale = Vector3.one;
            }

            eggs[e].buyButton.SetActive(charactersToBuy);
            eggs[e].buyWithCoinsLabel.text = Language.Get("ALTERNATIVES_BUYCHARACTER_COST").Replace("<COST>", MonetizationManager.Instance.regularEggCost.ToString() + "<nobr> </nobr><sprite name=coin>\n");
            // The coin price label shows only when the player has enough coins and the tutorial
            // state is disabled.
            eggs[e].buyWithCoinsLabel.gameObject.SetActive(haveEnoughCoins && enoughTimePlayed);
        }

        // Calling Update here sets labels, slot states and queued animations without waiting a
        // frame.
        Update();
    }

    void Update()
    {
        MonetizationManager.EggSlot[] eggsInfo = MonetizationManager.Instance.GetEggs();
        for (int i = 0; i < eggs.Length; i++)
        {
            eggs[i].eggInfo = eggsInfo[i];

            bool empty = eggs[i].eggInfo.eggType == MonetizationManager.EggType.empty;
            TimeSpan remainingTime = MonetizationManager.Instance.GetTimeToHatch(eggs[i].eggInfo);

            if (!empty && !eggs[i].eggInstance)
            {
                CreateEgg(eggs[i]);
            }
            else if (empty && eggs[i].eggInstance)
            {
                Destroy(eggs[i].eggInstance.gameObject);
                eggs[i].eggInstance = null;
            }

            // Queued animations wait until the egg Animator is initialized, so flags set in Setup
            // stay pending until the model is ready.
            if (eggs[i].eggInstance && eggs[i].eggInstance.isInitialized)
            {
                // The Random float counts down by frame time and stops at 0. Playing Just Bought
                // or ReadyToHatch restarts it at a value between 1 and 3.
                float rand = eggs[i].eggInstance.GetFloat("Random");
                if (rand > 0)
                {
                    rand -= Time.deltaTime;
                    if (rand < 0)
                        rand = 0;

                    eggs[i].eggInstance.SetFloat("Random", rand);
                }

                // Only one queued animation plays per frame, in the order just bought, ready to
                // hatch, then idle.
                if (eggs[i].playJustBought)
                {
                    eggs[i].eggInstance.Play("Just Bought", 0, 0);
                    eggs[i].eggInstance.SetFloat("Random", UnityEngine.Random.Range(1f, 3f));
                    eggs[i].eggInfo.justPurchased = false;
                    eggs[i].playJustBought = false;
                }
                else if (eggs[i].playReadyToHatch && !eggs[i].playedReadyToHatchOnce)
                {
                    eggs[i].eggInstance.SetTrigger("ReadyToHatch");
                    eggs[i].eggInstance.SetFloat("Random", UnityEngine.Random.Range(1f, 3f));
                    eggs[i].playReadyToHatch = false;
                    eggs[i].playedReadyToHatchOnce = true;
                }
                else if (eggs[i].randomizeIdle)
                {
                    eggs[i].eggInstance.Play(0, 0, UnityEngine.Random.Range(0f, 1f));
                    eggs[i].randomizeIdle = false;
                }
            }

            // For example, 125.4 followed by 124.7 both round to 125, so there is no redraw; 124.4
            // rounds to 124 and triggers one.
            bool updateLabel = Mathf.RoundToInt((float)eggs[i].lastSecondsLeft) != Mathf.RoundToInt((float)remainingTime.TotalSeconds);
            if (!empty && remainingTime.TotalSeconds > 0)
            {
                if (updateLabel)
                {
                    string minutesText;
                    // Under ten minutes the minutes are padded to two digits, so 7 min 5 s shows
                    // as 07:05.
                    if (remainingTime.TotalMinutes >= 10)
                    {
                        // Whole minutes include any hours, e.g. 1 hour 5 minutes shows as 65.
                        minutesText = Mathf.FloorToInt((float)remainingTime.TotalMinutes).ToString();
                    }
                    else
                    {
                        minutesText = "0" + Mathf.FloorToInt(remainingTime.Minutes).ToString();
                    }

                    string secondsText;
                    if (remainingTime.Seconds >= 10)
                    {
                        secondsText = remainingTime.Seconds.ToString();
                    }
                    else
                    {
                        secondsText = "0" + remainingTime.Seconds.ToString();
                    }

                    eggs[i].timerLabel.text = minutesText + ":" + secondsText;
                }

                // Exactly one of Waiting, Purchaseable and Hatchable is set true: Waiting while
                // time remains, Hatchable once it runs out, and Purchaseable for an empty slot.
                if (eggs[i].eggSlotAnimator.isInitialized)
                {
                    eggs[i].eggSlotAnimator.SetBool("Waiting", true);
                    eggs[i].eggSlotAnimator.SetBool("Purchaseable", false);
                    eggs[i].eggSlotAnimator.SetBool("Hatchable", false);
                }
            }
            else if (!empty)
            {
                eggs[i].timerLabel.text = string.Empty;
                // This is set every frame while the egg is hatchable; playedReadyToHatchOnce lets
                // the trigger fire just once.
                eggs[i].playReadyToHatch = true;
                if (eggs[i].eggSlotAnimator.isInitialized)
                {
                    eggs[i].eggSlotAnimator.SetBool("Waiting", false);
                    eggs[i].eggSlotAnimator.SetBool("Purchaseable", false);
                    eggs[i].eggSlotAnimator.SetBool("Hatchable", true);
                }
            }
            else
            {
                eggs[i].timerLabel.text = string.Empty;
                if (eggs[i].eggSlotAnimator.isInitialized)
                {
                    eggs[i].eggSlotAnimator.SetBool("Waiting", false);
                    eggs[i].eggSlotAnimator.SetBool("Purchaseable", true);
                    eggs[i].eggSlotAnimator.SetBool("Hatchable", false);
                }
            }

            // Stored every frame, for empty slots too, so the next comparison starts from the
            // latest value.
            eggs[i].lastSecondsLeft = remainingTime.TotalSeconds;
        }
    }

    public void OnClickSkip(GameObject eggRoot)
    {
        // Each click handler does nothing when eggRoot matches no slot's root.
        if (FindClickedEgg(eggRoot))
        {
            MonetizationManager.Instance.SelectEgg(eggs[usedEggIndex].eggInfo);
            UIManager.Instance.PushOut();
            UIManager.Instance.PopIn("POPUP_SKIPHATCHTIMES", false);
        }
    }

    public void OnClickBuyEgg(GameObject eggRoot)
    {
        if (FindClickedEgg(eggRoot))
        {
            MonetizationManager.Instance.SelectEgg(eggs[usedEggIndex].eggInfo);
            UIManager.Instance.PushOut();
            UIManager.Instance.PopIn("POPUP_BUYEGG", false);
        }
    }

    public void OnClickHatchEgg(GameObject eggRoot)
    {
        if (FindClickedEgg(eggRoot))
        {
            MonetizationManager.Instance.SelectEgg(eggs[usedEggIndex].eggInfo);
            // Hatching swaps the whole screen with PushOutInstant and PushIn rather than opening a
            // popup over it.
            UIManager.Instance.PushOutInstant();
            UIManager.Instance.PushIn("MENU_HATCHEGG");
        }
    }

    private bool FindClickedEgg(GameObject eggRoot)
    {
        for (int i = 0; i < eggs.Length; i++)
        {
            if (eggRoot == eggs[i].root)
            {
                usedEggIndex = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads GoldenEgg or RegularEgg from the Gifts resources as an Animator. It then parents the
    /// egg to the slot's eggRoot and resets its local position and scale so it sits at the root.
    /// </summary>
    void CreateEgg(Egg egg)
    {
        string eggAsset = string.Empty;

        if (egg.eggInfo.eggType == MonetizationManager.EggType.golden)
        {
            eggAsset = "GoldenEgg";
        }
        else if (egg.eggInfo.eggType == MonetizationManager.EggType.regular)
        {
            eggAsset = "RegularEgg";
        }

        egg.eggInstance = Instantiate(Resources.Load("Gifts/" + eggAsset, typeof(Animator))) as Animator;
        egg.eggInstance.transform.SetParent(egg.eggRoot);
        egg.eggInstance.transform.localPosition = Vector3.zero;
        egg.eggInstance.transform.localScale = Vector3.one;
        egg.eggInstance.gameObject.SetActive(true);
    }

    /// <summary>
    /// The models are destroyed but their references are kept. Unity treats destroyed objects as
    /// false, so the next Setup respawns them and picks fresh animations from the cleared flags.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < eggs.Length; i++)
        {
            if (eggs[i].eggInstance)
            {
                Destroy(eggs[i].eggInstance.gameObject);
            }

            if (eggs[i].nestInstance)
            {
                Destroy(eggs[i].nestInstance.gameObject);
            }

            eggs[i].playJustBought = false;
            eggs[i].playReadyToHatch = false;
            eggs[i].randomizeIdle = false;
            eggs[i].playedReadyToHatchOnce = false;
        }
    }
}
