/*
 * Hooks the sibling Button's click in Awake and plays one of two MasterAudio sounds, chosen by the
 * exitButton flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ButtonSound : MonoBehaviour
{
    public bool exitButton;

    private Button button;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (exitButton)
        {
            MasterAudio.PlaySound("sfx_button_exit");
        }
        else
        {
            MasterAudio.PlaySound("sfx_button_click");
        }
    }
}
