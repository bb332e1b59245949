// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer clicks (UnityEngine.EventSystems):
// colours, images, texts, buttons with the persistent calls a view gives them, scroll rects and input fields.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        internal readonly List<Action> persistent = new List<Action>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Persistent (editor-wired) calls run first, then the listeners added by code.
        public void Invoke()
        {
            foreach (Action a in persistent.ToArray())
            {
                a();
            }
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        internal override void Read(JsonElement data)
        {
            base.Read(data);
            JsonElement v;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("color", out v))
            {
                color = new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        internal override void Read(JsonElement data)
        {
            base.Read(data);
            JsonElement v;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("fillAmount", out v))
            {
                fillAmount = v.GetSingle();
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";

        internal override void Read(JsonElement data)
        {
            base.Read(data);
            JsonElement v;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("text", out v))
            {
                text = v.GetString();
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // Persistent calls: target path from the view's root (levelsUp above this object), component, method, argument.
        private readonly List<string[]> calls = new List<string[]>();
        private int levelsUp;

        internal override void Read(JsonElement data)
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                levelsUp++;
            }
            JsonElement list;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("onClick", out list))
            {
                foreach (JsonElement c in list.EnumerateArray())
                {
                    JsonElement arg;
                    calls.Add(new string[] { c.GetProperty("target").GetString(), c.GetProperty("component").GetString(), c.GetProperty("method").GetString(), c.TryGetProperty("arg", out arg) ? arg.GetString() : null });
                }
            }
            Wire();
        }

        internal override void CopyTo(Component copy, Dictionary<GameObject, GameObject> map)
        {
            Button b = (Button)copy;
            b.calls.AddRange(calls);
            b.levelsUp = levelsUp;
            b.Wire();
        }

        private void Wire()
        {
            foreach (string[] call in calls)
            {
                string[] c = call;
                onClick.persistent.Add(() =>
                {
                    Transform root = transform;
                    for (int i = 0; i < levelsUp; i++)
                    {
                        root = root.parent;
                    }
                    Transform target = c[0] == "" ? root : root.Find(c[0]);
                    Component script = target.GetComponent(Resources.FindType(c[1]));
                    Engine.Call(script, c[2], c[3] == null ? new object[0] : new object[] { c[3] });
                });
            }
        }
    }
}
