/*
 * Scales, and optionally fades, a sprite from how far its local rotation has turned from identity.
 */
using UnityEngine;

public class SunMoon : MonoBehaviour
{
    public SpriteRenderer sprite;
    public bool tintAlpha;
    public bool invertScale;
    public float from;
    public float to;
    public float angle;

    private void LateUpdate()
    {
        // Quaternion.Angle gives 0 to 180 degrees, and InverseLerp clamps its result to 0..1, so
        // the scale stays between 1 and 2. E.g. from 0, to 90 and angle 45 give progress 0.5 and
        // scale 1.5; with invertScale, angle 0 gives scale 2.
        this.angle = Quaternion.Angle(base.transform.localRotation, Quaternion.identity);
        if (this.invertScale)
        {
            float invertedProgress = Mathf.InverseLerp(this.to, this.from, this.angle);
            this.transform.localScale = new Vector3(invertedProgress, invertedProgress, invertedProgress) + Vector3.one;
        }
        else
        {
            float progress = Mathf.InverseLerp(this.from, this.to, this.angle);
            this.transform.localScale = new Vector3(progress, progress, progress) + Vector3.one;
        }
        if (this.tintAlpha)
        {
            // Alpha goes from 1 at from to 0 at to, whatever invertScale is set to.
            float fadeProgress = Mathf.InverseLerp(this.from, this.to, this.angle);
            Color opaque = this.sprite.color;
            Color transparent = this.sprite.color;
            transparent.a = 0f;
            opaque.a = 1f;
            this.sprite.color = Color.Lerp(opaque, transparent, fadeProgress);
        }
    }

    /// <summary>
    /// Fills sprite from this object; it must be set before LateUpdate when tintAlpha is on.
    /// </summary>
    public void Cache()
    {
        this.sprite = base.GetComponent<SpriteRenderer>();
    }
}
