// Stand-in for the Unity player's own part: the frame loop that drives the scripts, the input
// that the host queues, and the dump of what the last frame drew.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Queue<Event> input = new Queue<Event>();
        private static readonly Dictionary<string, int> buttonsByText = new Dictionary<string, int>();
        private static int textControls;
        private static float layoutY;
        internal static Rect lastRect;
        internal static Rect? window;
        private static List<string> notes = new List<string>();

        /// <summary>What the last frame's Repaint pass drew, in drawing order.</summary>
        public static IReadOnlyList<string> screen { get; private set; } = new List<string>();

        /// <summary>Clicks the number-th button (1 = first) that shows this text.</summary>
        public static void Click(string text, int number)
        {
            input.Enqueue(new Event { type = EventType.MouseDown, text = text, number = number });
        }

        /// <summary>Makes the number-th enabled text control (1 = first) return this text.</summary>
        public static void Type(int number, string text)
        {
            input.Enqueue(new Event { type = EventType.KeyDown, text = text, number = number });
        }

        /// <summary>
        /// Update() on every live behaviour, then OnGUI() once per event: Layout, the next queued
        /// input if any, Repaint. An exception in a script is logged and the frame goes on.
        /// </summary>
        public static void Frame()
        {
            behaviours.RemoveAll(b => !b);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour b in live)
                Call(b, "Update");

            List<Event> events = new List<Event> { new Event { type = EventType.Layout } };
            if (input.Count > 0)
                events.Add(input.Dequeue());
            events.Add(new Event { type = EventType.Repaint });

            notes = new List<string>();
            foreach (Event e in events)
            {
                Event.current = e;
                buttonsByText.Clear();
                textControls = 0;
                foreach (MonoBehaviour b in live)
                {
                    layoutY = 0;
                    GUI.enabled = true;
                    GUI.color = Color.white;
                    Call(b, "OnGUI");
                }
            }
            screen = notes;
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + " in " + b.GetType().Name + "." + name + ": " + e.InnerException.Message);
            }
        }

        internal static void Note(string line)
        {
            if (Event.current.type == EventType.Repaint)
                notes.Add(line);
        }

        /// <summary>The next layout rect: screen wide, stacked down the screen.</summary>
        internal static Rect Next(float height)
        {
            lastRect = new Rect(0, layoutY, Screen.width, height);
            layoutY += height;
            return lastRect;
        }

        internal static bool Press(string text, string state = "")
        {
            int number = buttonsByText[text] = buttonsByText.GetValueOrDefault(text) + 1;
            Note("button: " + text + state + (GUI.enabled ? string.Empty : " (disabled)"));
            Event e = Event.current;
            bool hit = e.type == EventType.MouseDown && GUI.enabled && e.text == text && e.number == number;
            if (hit && window is Rect w)
                e.mousePosition = new Vector2(w.x + w.width / 2, w.y + w.height / 2);
            return hit;
        }

        internal static string Text(string kind, string text)
        {
            if (!GUI.enabled)
            {
                Note(kind + " (disabled): " + text);
                return text;
            }
            int number = ++textControls;
            Note(kind + " " + number + ": " + text);
            Event e = Event.current;
            return e.type == EventType.KeyDown && e.number == number ? e.text : text;
        }
    }
}
