// Stand-in (plain) for Unity's engine, which can't run here: Instantiate's deep copy of a
// GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Clones a hierarchy with its components. Engine components keep all their state; scripts
    /// keep what Unity serializes (public and [SerializeField] fields of serializable types).
    /// References to objects inside the original are pointed at their clones.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Type[] CoreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        public static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var building = SceneRecord.Building;
            SceneRecord.Building = SceneRecord.Assets;
            GameObject clone;
            try
            {
                clone = CloneTree(original, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                SceneRecord.Building = building;
            }
            clone.name = original.name + "(Clone)";
            clone.MoveToScene(SceneRecord.Creation);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var source = original.transform;
            var clone = source is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            clone.ActiveSelfField = original.ActiveSelfField;
            clone.layer = original.layer;
            clone.tag = original.tag;
            var target = clone.transform;
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
            target.localScale = source.localScale;
            if (source is RectTransform sourceRect && target is RectTransform targetRect)
            {
                targetRect.sizeDelta = sourceRect.sizeDelta;
                targetRect.pivot = sourceRect.pivot;
            }
            map[original] = clone;
            map[source] = target;
            foreach (var component in original.Components.Where(c => !(c is Transform) && !c.IsDestroyed))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).EnabledField = behaviour.EnabledField;
                }
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.Children.ToList())
            {
                CloneTree(child.gameObject, map).transform.SetParent(target, false);
            }
            return clone;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && !CoreTypes.Contains(type); type = type.BaseType)
            {
                var engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && !((field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            // Arrays of any rank pass this check when their elements do, unlike Unity, which does
            // not serialize multidimensional or nested arrays and lists.
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // Fields whose type is a plain class or struct marked [Serializable] fail this test
            // and keep the clone's constructor values. Unity serializes such fields, so its
            // Instantiate copies them.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.IsValueType && type.Assembly == typeof(Object).Assembly);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out var clone) ? clone : obj;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (var i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
                default:
                    return value;
            }
        }
    }
}
