// Stand-in for NGUI's UIPanel, UIAtlas, UICamera and UIScrollView (outside code no registry serves): only the members the game touches.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIAtlas : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
    public static bool inputHasFocus;
}

public class UIScrollView : MonoBehaviour
{
    public void UpdateScrollbars(bool recalculateBounds) { }
}
