/*
 * Fills a label with the localized Facebook login offer, putting in the reward amount, adding a
 * coin sprite and turning <BR> into line breaks; the button calls FacebookManager.Login.
 */
using UnityEngine;

public class Menu_MainScreen_Alternative_LoginFacebook : Menu_MainScreen_Alternative
{
    public TMPro.TextMeshProUGUI label;

    public override void Setup()
    {
        string reward = Language.Get("ALTERNATIVES_LOGINWITHFACEBOOK").Replace("<AMOUNT>", MonetizationManager.Instance.facebookLoginReward.ToString()) + "<nobr> </nobr><sprite name=coin>";
        reward = reward.Replace("<BR>", "\n");
        label.text = reward;
    }

    public void OnClickLogin()
    {
        FacebookManager.Instance.Login();
    }
}
