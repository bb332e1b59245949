/*
 * Gives any GameObject one reusable click callback: Get reuses or adds the component, and a
 * pointer click passes the clicked object to onClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击事件监听：Get 找到或添加到物体上，点击时调用 onClick
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Assigning replaces any earlier handler; use += to add one.
    /// </summary>
    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
