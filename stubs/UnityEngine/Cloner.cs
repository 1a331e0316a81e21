// Stand-in for Unity's Instantiate copy: copies a whole GameObject hierarchy. New components are
// constructed (field initializers run), then their serialized fields are copied (public fields and
// [SerializeField] private ones, inherited included; not static, const, readonly or [NonSerialized]),
// and every reference to an object inside the copied hierarchy, also inside arrays and lists, is
// pointed at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyHierarchy(source, map, pairs);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform transform = source.transform is RectTransform ? new RectTransform() : new Transform();
            // The copy and its children keep the source names; Unity's Instantiate adds "(Clone)"
            // to the name of the top copy, so "Platform" becomes "Platform(Clone)".
            var copy = new GameObject(source.name, transform) { tag = source.tag, layer = source.layer };
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = transform;
            transform.localPosition = source.transform.localPosition;
            transform.localRotation = source.transform.localRotation;
            transform.localScale = source.transform.localScale;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed) continue;
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.m_GameObject = copy;
                copy.m_Components.Add(clone);
                map[component] = clone;
                pairs.Add((component, clone));
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map, pairs);
                childCopy.transform.m_Parent = transform;
                transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                object value = field.GetValue(from);
                if (IsCopied(field.FieldType)) field.SetValue(to, Remap(value, map));
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        // Unity serializes values, engine objects, arrays and lists of those; other classes keep what
        // the new component's initializer gave them.
        static bool IsCopied(Type type)
        {
            if (type.IsArray) return IsCopied(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsCopied(type.GetGenericArguments()[0]);
            // Unity copies [Serializable] classes and structs field by field and skips other
            // custom structs; here every struct is copied whole, with references inside it left
            // unremapped, and every plain class keeps its initializer's value.
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object unityObject)
            {
                Object copy;
                return map.TryGetValue(unityObject, out copy) ? copy : value;
            }
            if (value is Array array)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Remap(item, map));
                return result;
            }
            return value;
        }
    }
}
