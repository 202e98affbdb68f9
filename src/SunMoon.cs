using UnityEngine;

/// <summary>
/// Scales the sprite from 1 to 2, and can fade it, according to how far the local rotation is from
/// identity, measured between the angles from and to.
/// </summary>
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
        // Quaternion.Angle returns 0 to 180 degrees whatever the direction of rotation.
        this.angle = Quaternion.Angle(base.transform.localRotation, Quaternion.identity);
        if (this.invertScale)
        {
            // With from 0 and to 90, an angle of 45 gives 0.5 either way; inverted, an angle of 0
            // gives scale 2 and an angle of 90 gives scale 1.
            float num = Mathf.InverseLerp(this.to, this.from, this.angle);
            Vector3 lhs = new Vector3(num, num, num);
            this.transform.localScale = lhs + new Vector3(1f, 1f, 1f);
        }
        else
        {
            float t = Mathf.InverseLerp(this.from, this.to, this.angle);
            Vector3 lhs2 = new Vector3(t, t, t);
            this.transform.localScale = lhs2 + new Vector3(1f, 1f, 1f);
        }
        if (this.tintAlpha)
        {
            // The alpha always follows the non-inverted direction: fully opaque at from,
            // transparent at to. The current alpha is ignored because both ends are overwritten.
            float t2 = Mathf.InverseLerp(this.from, this.to, this.angle);
            Color a = this.sprite.color;
            Color b = this.sprite.color;
            b.a = 0f;
            a.a = 1f;
            Color color = Color.Lerp(a, b, t2);
            this.sprite.color = color;
        }
    }

    /// <summary>
    /// Sets the sprite from this object's own renderer; LateUpdate needs a sprite whenever
    /// tintAlpha is set.
    /// </summary>
    public void Cache()
    {
        this.sprite = base.GetComponent<SpriteRenderer>();
    }
}
