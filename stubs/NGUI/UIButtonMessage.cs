// Stand-in for NGUI's UIButtonMessage (outside code no registry serves): sends a named message to a target on click or press.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    /// <summary>
    /// Only click, press and release send here; the mouse-over, mouse-out and double-click triggers
    /// never fire, unlike NGUI's.
    /// </summary>
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (!includeChildren)
        {
            go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            return;
        }
        foreach (Transform t in go.GetComponentsInChildren<Transform>())
            t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
