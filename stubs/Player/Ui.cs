// Stand-in player: builds placeholder UI objects, as a Unity scene or prefab would hold them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace StubPlayer
{
    /// <summary>
    /// Placeholder objects: a RectTransform at a position with a size, with components.
    /// </summary>
    internal static class Ui
    {
        public static GameObject Node(Transform parent, string name, float x = 0, float y = 0, float width = 0, float height = 0, params Type[] components)
        {
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            go.transform.SetParent(parent, false);
            var rect = (RectTransform)go.transform;
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return go;
        }

        public static GameObject Full(Transform parent, string name, params Type[] components) => Node(parent, name, 0, 0, 750, 1334, components);

        public static GameObject Image(Transform parent, string name, float x, float y, float width, float height, params Type[] components) =>
            Node(parent, name, x, y, width, height, new[] { typeof(Image) }.Concat(components).ToArray());

        public static Text Text(Transform parent, string name, string text, float x = 0, float y = 0)
        {
            var label = Node(parent, name, x, y, 300, 40, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// A tappable image with its label in a child "Text".
        /// </summary>
        public static GameObject Button(Transform parent, string name, string label, float x, float y, float width = 160, float height = 64)
        {
            var button = Image(parent, name, x, y, width, height);
            Text(button.transform, "Text", label);
            return button;
        }

        public static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Sets a private serialized field, as the inspector would.
        /// </summary>
        public static void Set(object component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
        }
    }
}
