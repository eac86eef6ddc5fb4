// Stand-in for the engine's serialization (the game engine is the host and is not rebuilt): which
// fields it keeps, the defaults it gives them, and Instantiate, which clones a whole hierarchy and
// points references inside it at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a kept type, over the whole class chain.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> found = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsKept(field.FieldType)) continue;
                    found.Add(field);
                }
            }
            fields = found.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        internal static bool IsKept(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsKept(type.GetElementType());
            if (IsList(type)) return IsKept(type.GetGenericArguments()[0]);
            if (type.IsGenericType) return false;
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsPlainClass(Type type)
        {
            return !type.IsValueType && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !type.IsArray && !IsList(type);
        }

        internal static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        /// <summary>Gives empty kept fields what the engine's serializer gives them: empty strings, arrays and lists, and instances of kept classes.</summary>
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null || typeof(Object).IsAssignableFrom(type) || type.IsValueType) continue;
                object value;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else value = Create(type);
                if (IsPlainClass(type)) FillDefaults(value, depth + 1);
                field.SetValue(target, value);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (sourceObject == null)
            {
                Object copy = (Object)Create(original.GetType());
                copy.name = original.name;
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneStructure(sourceObject, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map, 0);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;

            List<GameObject> all = new List<GameObject>();
            Engine.Collect(clone, all);
            foreach (GameObject go in all)
            {
                go.inScene = true;
                Engine.sceneObjects.Add(go);
            }
            foreach (GameObject go in all)
                foreach (Component component in go.components.ToArray())
                    if (!component.destroyed) Engine.Activate(component);
            return (Object)map[original];
        }

        /// <summary>Copies objects and components without their fields or messages; the clone stays outside the scene until it is whole.</summary>
        static GameObject CloneStructure(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone;
            using (Engine.Prefabs())
                clone = new GameObject(source.name);
            clone.layer = source.layer;
            clone.tag = source.tag;
            if (!source.activeSelf) clone.SetActive(false);
            if (source.transform is RectTransform) clone.AddComponent<RectTransform>();
            map[source] = clone;
            foreach (Component component in source.components)
            {
                Component copy;
                if (component is Transform) copy = clone.transform;
                else
                {
                    copy = (Component)Create(component.GetType());
                    copy._gameObject = clone;
                    clone.components.Add(copy);
                }
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childClone = CloneStructure(child.gameObject, map, pairs);
                childClone.transform._parent = clone.transform;
                clone.transform._children.Add(childClone.transform);
            }
            return clone;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                field.SetValue(target, CloneValue(field.GetValue(source), map, depth));
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsValueType || type == typeof(string)) return value;
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(type))
            {
                IList copy = (IList)Create(type);
                foreach (object item in (IList)value) copy.Add(CloneValue(item, map, depth));
                return copy;
            }
            if (depth >= MaxDepth) return null;
            object instance = Create(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
