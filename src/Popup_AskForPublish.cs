/*
 * Popup asking for Facebook publish permission: Allow asks through FacebookManager, while Skip or
 * Escape just close it.
 */
using UnityEngine;

public class Popup_AskForPublish : Popup
{

    public override void Tick()
    {
        base.Tick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickSkip();
        }
    }

    public void OnClickAllow()
    {
        FacebookManager.Instance.PromptForPublish();
        PopOut();
    }

    public void OnClickSkip()
    {
        PopOut();
    }
}
