// Stand-in for the Parse SDK's ParseConfig: the server's config values, read from a JSON settings file in the main code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// Config values served from the JSON object in SettingsFile, which the host sets. Values convert
    /// to the type asked for (numbers, strings, bools, ISO dates, lists, string-keyed dictionaries).
    /// </summary>
    public class ParseConfig
    {
        private static readonly object _currentLock = new object();
        private static ParseConfig _current = new ParseConfig(new Dictionary<string, object>());

        private readonly Dictionary<string, object> _values;

        private ParseConfig(Dictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>
        /// Path of the JSON object file the config is read from; when it is missing, GetAsync fails as
        /// an unreachable server does.
        /// </summary>
        public static string SettingsFile { get; set; }

        /// <summary>
        /// The config of the last successful GetAsync; empty before one.
        /// </summary>
        public static ParseConfig CurrentConfig
        {
            get { lock (_currentLock) { return _current; } }
        }

        /// <summary>
        /// Reads SettingsFile. Fails with ConnectionFailed when it is missing and InvalidJSON when it
        /// is not a JSON object.
        /// </summary>
        public static Task<ParseConfig> GetAsync()
        {
            return LocalServer.Run(() =>
            {
                string path = SettingsFile;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    throw new ParseException(ParseException.ErrorCode.ConnectionFailed, "The connection to the Parse servers failed.");
                }
                Dictionary<string, object> values;
                try
                {
                    using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        values = FromJson(document.RootElement) as Dictionary<string, object>;
                    }
                }
                catch (JsonException exception)
                {
                    throw new ParseException(ParseException.ErrorCode.InvalidJSON, "The config file " + path + " is not valid JSON.", exception);
                }
                if (values == null)
                {
                    throw new ParseException(ParseException.ErrorCode.InvalidJSON, "The config file " + path + " does not hold a JSON object.");
                }
                ParseConfig config = new ParseConfig(values);
                lock (_currentLock)
                {
                    _current = config;
                }
                return config;
            });
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key and InvalidCastException or FormatException
        /// for a value that does not convert to T.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            if (!_values.TryGetValue(key, out value))
            {
                throw new KeyNotFoundException("The config has no value for \"" + key + "\".");
            }
            return (T)FieldValues.To(value, typeof(T));
        }

        /// <summary>
        /// False, with result default, for a missing key or a value that does not convert to T.
        /// </summary>
        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            object value;
            if (!_values.TryGetValue(key, out value))
            {
                return false;
            }
            try
            {
                result = (T)FieldValues.To(value, typeof(T));
                return true;
            }
            catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException)
            {
                return false;
            }
        }

        private static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        values[property.Name] = FromJson(property.Value);
                    }
                    return values;
                case JsonValueKind.Array:
                    List<object> items = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(FromJson(item));
                    }
                    return items;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int integer;
                    long large;
                    if (element.TryGetInt32(out integer))
                    {
                        return integer;
                    }
                    return element.TryGetInt64(out large) ? (object)large : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
