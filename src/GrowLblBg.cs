/*
 * Keeps a sliced sprite as wide as the NGUI label text in front of it by scaling the sprite on x
 * whenever the label's relative width changes.
 */
using UnityEngine;

public class GrowLblBg : MonoBehaviour
{

    public UILabel label;

    public UISlicedSprite sprite;

    private float prevLength;

    private void Awake()
    {
        if (this.sprite == null)
        {
            // Falls back to a sprite on the same GameObject when none is assigned.
            this.sprite = base.GetComponent<UISlicedSprite>();
        }
    }

    private void Update()
    {
        if (this.label.relativeSize.x != this.prevLength)
        {
            // Empty text hides the background without resizing it; the next text shows it again.
            if (string.IsNullOrEmpty(this.label.text))
            {
                this.sprite.enabled = false;
                this.prevLength = this.label.relativeSize.x;
                return;
            }
            this.sprite.enabled = true;
            Vector3 localScale = this.sprite.transform.localScale;
            // Example: a relative width of 5 gives a scale of 5 * 34 + 3 = 173. The +3 applies
            // even to the shortest text.
            localScale.x = this.label.relativeSize.x * 34f + 3f;
            this.sprite.transform.localScale = localScale;
            this.prevLength = this.label.relativeSize.x;
        }
    }
}
