// Stand-in for the Parse SDK's value encoding: deep copies of field values and their conversion to the types callers ask for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Parse
{
    /// <summary>
    /// Copies field values between client objects and the local server, keeping their CLR types
    /// where the copied elements still fit, and converts stored values to a requested type.
    /// </summary>
    internal static class FieldValues
    {
        /// <summary>
        /// Deep-copies lists and dictionaries; map replaces a leaf (returning it unchanged keeps it).
        /// A collection whose mapped elements no longer fit its element type becomes List&lt;object&gt;
        /// or Dictionary&lt;string, object&gt;.
        /// </summary>
        internal static object Copy(object value, Func<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped = map(value);
            // Strings and value types are handed back as they are, so a field set to an int or a
            // float is read back as that same type; the Parse SDK, decoding server JSON, gives
            // integers back as long and other numbers as double.
            if (!ReferenceEquals(mapped, value) || value is string || value is ValueType)
            {
                return mapped;
            }
            if (value is byte[] bytes)
            {
                return bytes.Clone();
            }
            if (value is IDictionary dictionary)
            {
                Dictionary<string, object> entries = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    entries[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Copy(entry.Value, map);
                }
                Type[] arguments = GenericArguments(value.GetType(), typeof(IDictionary<,>));
                if (arguments != null && arguments[0] == typeof(string) && AllFit(entries.Values, arguments[1]) && HasDefaultConstructor(value.GetType()))
                {
                    IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (KeyValuePair<string, object> entry in entries)
                    {
                        copy[entry.Key] = entry.Value;
                    }
                    return copy;
                }
                return entries;
            }
            if (value is IList list)
            {
                List<object> items = new List<object>(list.Count);
                foreach (object item in list)
                {
                    items.Add(Copy(item, map));
                }
                // An array or typed list is rebuilt as its own type when every copied element
                // still fits, where the Parse SDK gives arrays fetched from the server back as
                // List<object>.
                Type element = value.GetType().IsArray ? value.GetType().GetElementType() : GenericArguments(value.GetType(), typeof(IList<>))?[0];
                if (element != null && AllFit(items, element))
                {
                    if (value is Array)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            array.SetValue(items[i], i);
                        }
                        return array;
                    }
                    if (HasDefaultConstructor(value.GetType()))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in items)
                        {
                            copy.Add(item);
                        }
                        return copy;
                    }
                }
                return items;
            }
            return value;
        }

        /// <summary>
        /// Converts a stored value to target: numbers and strings through Convert, ISO strings to
        /// DateTime, and lists or string-keyed dictionaries element by element (to List&lt;X&gt; or
        /// Dictionary&lt;string, X&gt;). Null gives the type's default. Throws InvalidCastException otherwise.
        /// </summary>
        internal static object To(object value, Type target)
        {
            if (value == null)
            {
                return target.IsValueType ? Activator.CreateInstance(target) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            Type underlying = Nullable.GetUnderlyingType(target);
            if (underlying != null)
            {
                return To(value, underlying);
            }
            if (target == typeof(DateTime) && value is string text)
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (target.IsEnum && !(value is string))
            {
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (value is IConvertible && (target.IsPrimitive || target == typeof(string) || target == typeof(decimal)))
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            if (target.IsGenericType)
            {
                Type definition = target.GetGenericTypeDefinition();
                Type[] arguments = target.GetGenericArguments();
                if (value is IDictionary dictionary && arguments.Length == 2 && arguments[0] == typeof(string)
                    && (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>)))
                {
                    IDictionary result = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = To(entry.Value, arguments[1]);
                    }
                    return result;
                }
                if (value is IEnumerable items && !(value is string) && !(value is IDictionary) && arguments.Length == 1
                    && (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>)
                        || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>)))
                {
                    IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(arguments));
                    foreach (object item in items)
                    {
                        result.Add(To(item, arguments[0]));
                    }
                    return result;
                }
            }
            throw new InvalidCastException("Cannot convert a Parse value of type " + value.GetType() + " to " + target + ".");
        }

        private static Type[] GenericArguments(Type type, Type genericInterface)
        {
            foreach (Type candidate in type.GetInterfaces())
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == genericInterface)
                {
                    return candidate.GetGenericArguments();
                }
            }
            return null;
        }

        private static bool AllFit(IEnumerable<object> items, Type element)
        {
            foreach (object item in items)
            {
                bool fits = item == null ? !element.IsValueType || Nullable.GetUnderlyingType(element) != null : element.IsInstanceOfType(item);
                if (!fits)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool HasDefaultConstructor(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes) != null;
        }
    }
}
