// Stand-in for the Parse SDK's ParseObject: a row of a server class, with typed subclass properties mapped to columns.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// An object of a server class. Subclasses carry [ParseClassName] and expose their columns through
    /// GetProperty/SetProperty, which take the C# property name and use the column named by its
    /// [ParseFieldName]. An object fetched as a pointer without Include is a shell holding only its
    /// ObjectId: reading one of its fields throws.
    /// </summary>
    public class ParseObject
    {
        private const string _ACL_KEY = "ACL";

        private static readonly Dictionary<string, Func<ParseObject>> _subclasses = new Dictionary<string, Func<ParseObject>>();
        private static readonly ConcurrentDictionary<(Type, string), string> _columns = new ConcurrentDictionary<(Type, string), string>();

        private readonly string _className;
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        private string _objectId;
        private DateTime? _createdAt;
        private DateTime? _updatedAt;
        private bool _isShell;

        /// <summary>
        /// For subclasses: the class name comes from the subclass's [ParseClassName].
        /// </summary>
        protected ParseObject()
        {
            ParseClassNameAttribute attribute = GetType().GetCustomAttribute<ParseClassNameAttribute>(true);
            if (attribute == null)
            {
                throw new InvalidOperationException(GetType() + " needs a [ParseClassName] attribute.");
            }
            _className = attribute.ClassName;
        }

        public ParseObject(string className)
        {
            _className = className;
        }

        public string ObjectId
        {
            get { lock (_fields) { return _objectId; } }
        }

        public DateTime? CreatedAt
        {
            get { lock (_fields) { return _createdAt; } }
        }

        public DateTime? UpdatedAt
        {
            get { lock (_fields) { return _updatedAt; } }
        }

        public ParseACL ACL
        {
            get { return GetField<ParseACL>(_ACL_KEY); }
            set { SetField(_ACL_KEY, value); }
        }

        /// <summary>
        /// A column by its server name.
        /// </summary>
        public object this[string key]
        {
            get { return GetField<object>(key); }
            set { SetField(key, value); }
        }

        internal string ClassName
        {
            get { return _className; }
        }

        /// <summary>
        /// Saves this object and every object reachable from its fields that is new or holds data;
        /// the fields hold them as pointers on the server. A new object gets its ObjectId here.
        /// </summary>
        public Task SaveAsync()
        {
            return LocalServer.Run(() => LocalServer.Save(this, false));
        }

        public Task DeleteAsync()
        {
            return LocalServer.Run(() => LocalServer.Delete(this));
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        /// <summary>
        /// Makes queries, pointers and ParseUser.CurrentUser of T's class come back as T.
        /// </summary>
        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            ParseClassNameAttribute attribute = typeof(T).GetCustomAttribute<ParseClassNameAttribute>(true);
            if (attribute == null)
            {
                throw new ArgumentException(typeof(T) + " needs a [ParseClassName] attribute.");
            }
            lock (_subclasses)
            {
                _subclasses[attribute.ClassName] = () => new T();
            }
        }

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            return GetField<T>(ColumnOf(propertyName));
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            SetField(ColumnOf(propertyName), value);
        }

        /// <summary>
        /// A missing column reads as default(T); a stored value of another type is converted and kept
        /// in its converted form, so changes made through the returned list are saved with the object.
        /// </summary>
        internal T GetField<T>(string key)
        {
            lock (_fields)
            {
                object value;
                if (!_fields.TryGetValue(key, out value))
                {
                    if (_isShell)
                    {
                        throw new InvalidOperationException("The " + _className + " " + _objectId + " has no data for \"" + key + "\": it was fetched as a pointer without Include.");
                    }
                    return default(T);
                }
                if (value == null)
                {
                    return default(T);
                }
                if (value is T typed)
                {
                    return typed;
                }
                T converted = (T)FieldValues.To(value, typeof(T));
                _fields[key] = converted;
                return converted;
            }
        }

        internal void SetField(string key, object value)
        {
            lock (_fields)
            {
                _fields[key] = value;
            }
        }

        internal List<KeyValuePair<string, object>> CopyFields()
        {
            lock (_fields)
            {
                return new List<KeyValuePair<string, object>>(_fields);
            }
        }

        /// <summary>
        /// Fills the object from the server; null fields makes it an unfetched shell.
        /// </summary>
        internal void Load(string objectId, DateTime? createdAt, DateTime? updatedAt, Dictionary<string, object> fields)
        {
            lock (_fields)
            {
                _objectId = objectId;
                _createdAt = createdAt;
                _updatedAt = updatedAt;
                _isShell = fields == null;
                _fields.Clear();
                if (fields != null)
                {
                    foreach (KeyValuePair<string, object> field in fields)
                    {
                        _fields[field.Key] = field.Value;
                    }
                }
            }
        }

        internal void Saved(string objectId, DateTime createdAt, DateTime updatedAt)
        {
            lock (_fields)
            {
                _objectId = objectId;
                _createdAt = createdAt;
                _updatedAt = updatedAt;
            }
        }

        /// <summary>
        /// A new instance for a server class: its registered subclass, else ParseUser for "_User",
        /// else a plain ParseObject.
        /// </summary>
        internal static ParseObject Create(string className)
        {
            Func<ParseObject> factory;
            lock (_subclasses)
            {
                _subclasses.TryGetValue(className, out factory);
            }
            if (factory != null)
            {
                return factory();
            }
            return className == ParseUser.CLASS_NAME ? new ParseUser() : new ParseObject(className);
        }

        private string ColumnOf(string propertyName)
        {
            return _columns.GetOrAdd((GetType(), propertyName), key =>
            {
                for (Type type = key.Item1; type != null; type = type.BaseType)
                {
                    PropertyInfo property = type.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (property != null)
                    {
                        ParseFieldNameAttribute attribute = property.GetCustomAttribute<ParseFieldNameAttribute>(true);
                        return attribute != null ? attribute.FieldName : key.Item2;
                    }
                }
                return key.Item2;
            });
        }
    }
}
