/*
 * Popup offering local push notifications: Yes registers, Later or Escape asks again later, and
 * Close waits until the next version; each choice then closes the popup.
 */
using UnityEngine;

public class Popup_AskForPush : Popup
{
    public override void Tick()
    {
        base.Tick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickLater();
        }
    }

    public void OnClickLater()
    {
        PushManager.Instance.AskAgainLater();
        PopOut();
    }

    public void OnClickYes()
    {
        PushManager.Instance.RegisterForLocalPush();
        PopOut();
    }

    public void OnClickClose()
    {
        PushManager.Instance.AskAgainNextVersion();
        PopOut();
    }
}
