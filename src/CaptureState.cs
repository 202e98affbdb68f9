using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CaptureState : MonoBehaviour
{
    public enum State
    {
        disabled, character, gif, gifPalette, highscore
    }

    public Camera captureCamera;
    public Camera gifCaptureCamera;
    public GameObject highscoreRoot;
    public GameObject characterRoot;
    public GameObject gifRoot;
    public GameObject gifPaletteRoot;

    public List<Image> logoSprites;
    public Image badge;

    private State currentState;
    private Camera lastUsedCamera;

    private void Awake()
    {
        captureCamera.enabled = false;
        gifCaptureCamera.enabled = false;
        highscoreRoot.SetActive(false);
        gifRoot.SetActive(false);
        gifPaletteRoot.SetActive(false);
        characterRoot.SetActive(false);

        float scaleFactor = Screen.width / 1536f;
        int squareSize = Mathf.RoundToInt(1000f * scaleFactor);
        captureCamera.pixelRect = new Rect(Screen.width * 0.5f - (squareSize * 0.5f), Screen.height * 0.5f - (squareSize * 0.5f), squareSize, squareSize);

        gifCaptureCamera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    public void SetState(State state, Rect? cameraRect = null)
    {
        Camera currentCamera;

        if (state == State.gif || state == State.gifPalette)
        {
            currentCamera = gifCaptureCamera;
        }
        else
        {
            currentCamera = captureCamera;
        }

        currentCamera.enabled = true;

        if (cameraRect != null)
        {
            currentCamera.pixelRect = cameraRect.Value;
        }

        if (state == State.disabled)
        {
            captureCamera.enabled = false;
            highscoreRoot.SetActive(false);
            characterRoot.SetActive(false);
            badge.sprite = null;

            for (int i = 0; i < logoSprites.Count; i++)
            {
                logoSprites[i].sprite = null;
            }
        }
        else
        {
            currentCamera.enabled = true;

            highscoreRoot.SetActive(state == State.highscore);
            characterRoot.SetActive(state == State.character);
            gifRoot.SetActive(state == State.gif || state == State.gifPalette);
            gifPaletteRoot.SetActive(state == State.gifPalette);

#if UNITY_IOS
            string badgeString = "UI/Badge_App_Store";
            badge.sprite = Resources.Load(badgeString, typeof(Sprite)) as Sprite;
#else
            string badgeString = "UI/Badge_GooglePlay";
            badge.sprite = Resources.Load(badgeString, typeof(Sprite)) as Sprite;
#endif

            string logoString;

            if (Language.CurrentLanguage() == LanguageCode.ZH)
            {
                logoString = "UI/fluffylogo_zh";
            }
            else
            {
                logoString = "UI/fluffylogo";
            }

            for (int i = 0; i < logoSprites.Count; i++)
            {
                logoSprites[i].sprite = Resources.Load(logoString, typeof(Sprite)) as Sprite;
            }
        }
    }

    public void DisableGifCamera()
    {
        gifRoot.SetActive(false);
        gifPaletteRoot.SetActive(false);
        gifCaptureCamera.enabled = false;
    }

    public void EnableGifCamera(bool palette)
    {
        gifRoot.SetActive(!palette);
        gifPaletteRoot.SetActive(palette);
        gifCaptureCamera.enabled = true;
    }

    public Camera GetCaptureCamera(bool gifCamera = false)
    {
        if (gifCamera)
        {
            return gifCaptureCamera;
        }
        else
        {
            return captureCamera;
        }
    }
}
