/*
 * Attaches a callback to one event type of a button by adding a new EventTrigger component to its
 * object and registering one entry, which it returns.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class EventHelper
{
    public static EventTrigger.Entry ListenToEvent(Button button, EventTriggerType eventType, UnityEngine.Events.UnityAction<BaseEventData> callback)
    {
        EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(callback);
        trigger.triggers.Add(entry);
        return entry;
    }
}
