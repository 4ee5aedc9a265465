// Stand-in for NGUI's UIWidget (outside code no registry serves): colour, size and anchors, with no drawing or layout engine.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    // The anchors are only recorded: nothing is laid out.
    public void ResetAnchors() { }
    public void UpdateAnchors() { }
}
