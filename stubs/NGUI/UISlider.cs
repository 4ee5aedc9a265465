// Stand-in for NGUI's UISlider (outside code no registry serves): a 0..1 value that tells its receiver of a change, NGUI 2.x style.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    [SerializeField]
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            (eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
        }
    }
}
