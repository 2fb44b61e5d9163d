// Stand-in for Unity's inspector (UnityEngine): the host sets and reads serialized fields by name, as a
// designer would in the editor, and makes instances of the scripts' serializable classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Set a field (or, failing that, a property) by name, any access, base types too.
        public static void Set(object target, string field, object value)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null) { f.SetValue(instance, ConvertTo(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(field, Any);
                if (p != null && p.SetMethod != null) { p.SetValue(instance, ConvertTo(value, p.PropertyType)); return; }
                f = t.GetField("<" + field + ">k__BackingField", Any);
                if (f != null) { f.SetValue(instance, ConvertTo(value, f.FieldType)); return; }
            }
            throw new MissingFieldException(type.FullName, field);
        }

        public static T Get<T>(object target, string field)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null) return Cast<T>(f.GetValue(instance));
                PropertyInfo p = t.GetProperty(field, Any);
                if (p != null && p.GetMethod != null) return Cast<T>(p.GetValue(instance));
            }
            throw new MissingFieldException(type.FullName, field);
        }

        static T Cast<T>(object value)
        {
            object v = ConvertTo(value, typeof(T));
            return v == null ? default : (T)v;
        }

        public static object Make(Type type, params object[] fieldValuePairs)
        {
            object o = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            for (int i = 0; i + 1 < fieldValuePairs.Length; i += 2) Set(o, (string)fieldValuePairs[i], fieldValuePairs[i + 1]);
            // Only Awake is sent here; Unity's ScriptableObject.CreateInstance also calls OnEnable
            // after Awake.
            if (o is ScriptableObject) Send(o, "Awake");
            return o;
        }

        public static Type Nested(Type owner, string name)
        {
            for (Type t = owner; t != null; t = t.BaseType)
            {
                Type n = t.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
                if (n != null) return n;
            }
            throw new TypeLoadException("No nested type " + name + " in " + owner.FullName);
        }

        // Numbers by Convert.ChangeType, enums from names or numbers, object[]/lists to T[] or List<T>.
        static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            if (type.IsArray && value is IEnumerable items && !(value is string))
            {
                var list = new List<object>();
                foreach (object item in items) list.Add(item);
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, list.Count);
                for (int i = 0; i < list.Count; i++) a.SetValue(ConvertTo(list[i], et), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable seq && !(value is string))
            {
                Type et = type.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(type);
                foreach (object item in seq) l.Add(ConvertTo(item, et));
                return l;
            }
            if (value is IConvertible && (type.IsPrimitive || type == typeof(decimal) || type == typeof(string)))
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;   // let reflection report the mismatch
        }
    }
}
