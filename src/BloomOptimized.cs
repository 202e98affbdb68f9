/*
 * Each frame the camera draws into a temporary screen-sized texture, and after rendering that
 * image is blitted into a persistent result texture, which a quad at sorting order -50 shows. A
 * downsample-and-blur bloom pass can run between the two. OnPreRender takes the temporary texture
 * and redirects the camera to it. OnPostRender must follow in the same frame to restore the camera
 * target, build the bloom and release the texture. Bloom intensity, blur size and downsample
 * divider ramp up on the play screen and fade out over other menus, and recording keeps the bloom
 * running.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Bloom and Glow/Bloom (Optimized)")]
public class BloomOptimized : MonoBehaviour
{
	public enum Resolution
	{
		Low,
		High,
	}

	public enum BlurType
	{
		Standard = 0,
		Sgx = 1,
	}

    public bool bloomDisabled;
    public MeshRenderer quad;

    [Range(0.0f, 1.5f)]
	public float threshold = 0.25f;
    [Range(0.0f, 2.5f)]
	public float intensity = 0.75f;
    [Range(0.25f, 5.5f)]
	public float blurSize = 1.0f;
	/// <summary>
	/// Downsample factor for the blur textures, ramped between 1 and 6 in OnPostRender; at 1 the
	/// bloom pass is skipped unless recording.
	/// </summary>
	float divider = 6.0f;

	public Material fastBloomMaterial;

    private Camera backgroundCamera;
    private RenderTexture tempTexture;
    private RenderTexture result;

	void Awake ()
    {
        backgroundCamera = GetComponent<Camera>();
        // Persistent target whose size is fixed at the screen size read here; the quad's material
        // samples it every frame.
        result = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
        quad.sharedMaterial.SetTexture("_MainTex", result);
	}

    private void Start()
    {
        quad.sortingOrder = -50;
        // Sizes the quad to fill the main orthographic view: height is twice orthographicSize and
        // width follows the screen aspect, e.g. size 5 on 1920x1080 gives 10 by about 17.78 units.
        float screenHeight = Camera.main.orthographicSize * 2f;
        float adjustedScreenWidth = screenHeight * Screen.width / Screen.height;
        quad.transform.localScale = new Vector3(adjustedScreenWidth, screenHeight, 1);
    }

    private void OnPreRender()
    {
        result.DiscardContents();

        // A fresh temporary target each frame; OnPostRender releases it, or Disable does if the
        // frame is cut short.
        tempTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
        tempTexture.DiscardContents();
        backgroundCamera.targetTexture = tempTexture;
    }

    void OnPostRender ()
    {
        backgroundCamera.targetTexture = null;

        if (!bloomDisabled)
        {
            float width = 0.4f;

            // Without a UIManager, activeMenu stays null and the frame counts as the play screen.
            UIManager.menuObject activeMenu = null;
            if (UIManager.Instance)
            {
                activeMenu = UIManager.Instance.GetActiveMenu();
            }
            bool isPlayscreen = true;
            bool isRecording = Recorder.Instance.State == RecorderState.Recording;

            if (activeMenu == null)
            {
                isPlayscreen = true;
            }
            else if (UIManager.Instance.IsAnyMenuActive() || UIManager.Instance.IsAnyMenuInTransition() || UIManager.Instance.IsAnyPopupActive())
            {
                if (activeMenu.menuID == "MENU_PLAYSCREEN")
                {
                    isPlayscreen = true;
                }
                else
                {
                    isPlayscreen = false;
                }
            }

            // Recording resets divider and blur to their ramp maximums each frame, so a non-play
            // screen can only lower them by one frame's step.
            if (isRecording)
            {
                divider = 6;
                blurSize = 1.5f;
            }

            if (isPlayscreen)
            {
                // The play screen ramps up at 6 per second and other menus fade down at 3 per
                // second; e.g. at 60 fps the divider moves 0.1 per frame, taking about 0.83 s from
                // 1 to 6.
                intensity = Mathf.Clamp((intensity + Time.deltaTime * 6), 0, 1.3f);
                divider = Mathf.Clamp((divider + Time.deltaTime * 6), 1, 6);
                blurSize = Mathf.Clamp((blurSize + Time.deltaTime * 6), 0, 1.5f);
            }
            else
            {
                intensity = Mathf.Clamp((intensity - Time.deltaTime * 3), 0, 1.3f);
                divider = Mathf.Clamp((divider - Time.deltaTime * 3), 1, 6);
                blurSize = Mathf.Clamp((blurSize - Time.deltaTime * 3), 0, 1.5f);
            }

            if ((divider > 1 && blurSize > 0) || isRecording)
            {
                fastBloomMaterial.SetVector("_Parameter", new Vector4(blurSize * width, 0f, threshold, intensity));

                // Blur textures are divider times smaller per side, e.g. 1920x1080 with divider 6
                // gives 320x180.
                int rtW = Mathf.RoundToInt(tempTexture.width / divider);
                int rtH = Mathf.RoundToInt(tempTexture.height / divider);

                RenderTexture tempBlur = RenderTexture.GetTemporary(rtW, rtH, 0, tempTexture.format);
                tempBlur.DiscardContents();
                tempBlur.filterMode = FilterMode.Bilinear;

                Graphics.Blit(tempTexture, tempBlur, fastBloomMaterial, 1);

                // The second blur pass adds 1 to the x parameter; passes 2 and 3 ping-pong between
                // two temporaries, releasing each source once it has been read.
                fastBloomMaterial.SetVector("_Parameter", new Vector4(blurSize * width + 1f, 0f, threshold, intensity));
                RenderTexture tempBlur2 = RenderTexture.GetTemporary(rtW, rtH, 0, tempTexture.format);
                tempBlur2.DiscardContents();
                tempBlur2.filterMode = FilterMode.Bilinear;

                Graphics.Blit(tempBlur, tempBlur2, fastBloomMaterial, 2);

                tempBlur.DiscardContents();
                RenderTexture.ReleaseTemporary(tempBlur);

                tempBlur = tempBlur2;
                tempBlur2 = RenderTexture.GetTemporary(rtW, rtH, 0, tempTexture.format);
                tempBlur2.DiscardContents();
                tempBlur2.filterMode = FilterMode.Bilinear;

                Graphics.Blit(tempBlur, tempBlur2, fastBloomMaterial, 3);

                tempBlur.DiscardContents();
                RenderTexture.ReleaseTemporary(tempBlur);
                tempBlur = tempBlur2;

                // Pass 0 combines the full-size frame with the blurred texture, bound as _Bloom,
                // into result.
                fastBloomMaterial.SetTexture("_Bloom", tempBlur);
                Graphics.Blit(tempTexture, result, fastBloomMaterial, 0);

                tempTexture.DiscardContents();
                tempBlur.DiscardContents();
                RenderTexture.ReleaseTemporary(tempTexture);
                RenderTexture.ReleaseTemporary(tempBlur);
            }
            else
            {
                // No bloom this frame: the image is copied unchanged.
                Graphics.Blit(tempTexture, result);
                tempTexture.DiscardContents();
                RenderTexture.ReleaseTemporary(tempTexture);
            }
        }
        else
        {
            Graphics.Blit(tempTexture, result);
            tempTexture.DiscardContents();
            RenderTexture.ReleaseTemporary(tempTexture);
        }
        // Released above: Disable must not release it again.
        tempTexture = null;
    }

    private void OnDestroy()
    {
        // result was created with new, so it has to be destroyed explicitly.
        Destroy(result);
    }

    /// <summary>
    /// Releases the temporary texture if a frame began but OnPostRender has not yet run; afterwards
    /// the field is null and nothing happens.
    /// </summary>
    public void Disable()
    {
        if (tempTexture)
        {
            tempTexture.DiscardContents();
            RenderTexture.ReleaseTemporary(tempTexture);
        }
    }
}
