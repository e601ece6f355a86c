// Stand-in for the Parse server: rows, passwords and Facebook links kept in memory for this process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// A reference to a row as the server stores it inside another row's fields.
    /// </summary>
    internal sealed class Pointer
    {
        internal Pointer(string className, string objectId)
        {
            ClassName = className;
            ObjectId = objectId;
        }

        internal string ClassName { get; private set; }

        internal string ObjectId { get; private set; }

        public override bool Equals(object other)
        {
            return other is Pointer pointer && pointer.ClassName == ClassName && pointer.ObjectId == ObjectId;
        }

        public override int GetHashCode()
        {
            return (ClassName + "/" + ObjectId).GetHashCode();
        }
    }

    /// <summary>
    /// One stored object: its own copy of the field values, with ParseObjects as Pointers.
    /// </summary>
    internal sealed class Row
    {
        internal string ClassName;
        internal string ObjectId;
        internal DateTime CreatedAt;
        internal DateTime UpdatedAt;
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
    }

    /// <summary>
    /// The in-memory server. Every operation runs under Sync and completes before its task is
    /// returned; the task's continuations still run on worker threads.
    /// </summary>
    internal static class LocalServer
    {
        internal static readonly object Sync = new object();

        private const string _ID_CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        private static readonly List<Row> _rows = new List<Row>();
        private static readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> _facebookLinks = new Dictionary<string, string>();
        private static readonly Random _random = new Random();

        internal static Task Run(Action action)
        {
            try
            {
                lock (Sync)
                {
                    action();
                }
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        internal static Task<T> Run<T>(Func<T> function)
        {
            try
            {
                lock (Sync)
                {
                    return Task.FromResult(function());
                }
            }
            catch (Exception exception)
            {
                return Task.FromException<T>(exception);
            }
        }

        #region Objects
        /// <summary>
        /// Saves root and every reachable object that is new or holds data. Users must have signed
        /// up, except root when signingUp; usernames and emails must be free.
        /// </summary>
        internal static void Save(ParseObject root, bool signingUp)
        {
            List<ParseObject> objects = new List<ParseObject>();
            Collect(root, objects, new HashSet<ParseObject>(ReferenceEqualityComparer.Instance));
            foreach (ParseObject target in objects)
            {
                if (target.ObjectId != null && Find(target.ClassName, target.ObjectId) == null)
                {
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                }
            }
            foreach (ParseUser user in objects.OfType<ParseUser>())
            {
                if (user.ObjectId == null && !(signingUp && user == root))
                {
                    throw new ParseException(ParseException.ErrorCode.OtherCause, "A user must be signed up before it is saved.");
                }
                CheckFree(user, ParseUser.USERNAME_KEY, ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
                CheckFree(user, ParseUser.EMAIL_KEY, ParseException.ErrorCode.EmailTaken, "Account already exists for this email address.");
            }

            DateTime now = DateTime.UtcNow;
            Dictionary<ParseObject, Row> targets = new Dictionary<ParseObject, Row>(ReferenceEqualityComparer.Instance);
            foreach (ParseObject target in objects)
            {
                Row row = target.ObjectId != null ? Find(target.ClassName, target.ObjectId) : null;
                if (row == null)
                {
                    row = new Row { ClassName = target.ClassName, ObjectId = NewId(10), CreatedAt = now };
                    _rows.Add(row);
                }
                row.UpdatedAt = now;
                target.Saved(row.ObjectId, row.CreatedAt, row.UpdatedAt);
                targets[target] = row;
            }
            foreach (KeyValuePair<ParseObject, Row> target in targets)
            {
                foreach (KeyValuePair<string, object> field in target.Key.CopyFields())
                {
                    target.Value.Fields[field.Key] = Encode(field.Value);
                }
                string password = target.Key is ParseUser user ? user.TakePassword() : null;
                if (password != null)
                {
                    _passwords[target.Value.ObjectId] = password;
                }
            }
        }

        internal static void Delete(ParseObject target)
        {
            if (target.ObjectId == null)
            {
                return;
            }
            Row row = Find(target.ClassName, target.ObjectId);
            if (row == null)
            {
                throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
            }
            _rows.Remove(row);
            if (row.ClassName == ParseUser.CLASS_NAME)
            {
                _passwords.Remove(row.ObjectId);
                RemoveLinks(row.ObjectId);
            }
        }

        internal static IEnumerable<Row> Rows(string className)
        {
            return _rows.Where(row => row.ClassName == className);
        }

        /// <summary>
        /// A client object for the row; fields named by includes (dotted paths) hold fetched objects,
        /// other pointers become shells.
        /// </summary>
        internal static ParseObject Materialise(Row row, IEnumerable<string> includes)
        {
            ParseObject result = ParseObject.Create(row.ClassName);
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> field in row.Fields)
            {
                List<string> subIncludes = SubIncludes(includes, field.Key);
                fields[field.Key] = FieldValues.Copy(field.Value, value => Decode(value, subIncludes));
            }
            result.Load(row.ObjectId, row.CreatedAt, row.UpdatedAt, fields);
            return result;
        }

        /// <summary>
        /// The row's value for a query key: objectId, createdAt, updatedAt or a field.
        /// </summary>
        internal static object ValueOf(Row row, string key)
        {
            switch (key)
            {
                case "objectId": return row.ObjectId;
                case "createdAt": return row.CreatedAt;
                case "updatedAt": return row.UpdatedAt;
            }
            object value;
            return row.Fields.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Equality as a query sees it: numbers by value, objects by pointer, and an array field
        /// equals a value it contains.
        /// </summary>
        internal static bool Matches(object field, object value)
        {
            if (field is IList list && !(value is IList) && !(field is byte[]))
            {
                return list.Cast<object>().Any(item => Equals(Normalise(item), Normalise(value)));
            }
            return Equals(Normalise(field), Normalise(value));
        }

        internal static int Compare(object left, object right)
        {
            left = Normalise(left);
            right = Normalise(right);
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }
            if (left.GetType() == right.GetType() && left is IComparable comparable)
            {
                return comparable.CompareTo(right);
            }
            return string.CompareOrdinal(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
        }

        private static void Collect(ParseObject target, List<ParseObject> objects, HashSet<ParseObject> visited)
        {
            if (!visited.Add(target))
            {
                return;
            }
            List<KeyValuePair<string, object>> fields = target.CopyFields();
            foreach (KeyValuePair<string, object> field in fields)
            {
                CollectValue(field.Value, objects, visited);
            }
            if (target.ObjectId == null || fields.Count > 0)
            {
                objects.Add(target);
            }
        }

        private static void CollectValue(object value, List<ParseObject> objects, HashSet<ParseObject> visited)
        {
            if (value is ParseObject child)
            {
                Collect(child, objects, visited);
            }
            else if (value is IDictionary dictionary)
            {
                foreach (object item in dictionary.Values)
                {
                    CollectValue(item, objects, visited);
                }
            }
            else if (value is IList list && !(value is byte[]))
            {
                foreach (object item in list)
                {
                    CollectValue(item, objects, visited);
                }
            }
        }

        private static void CheckFree(ParseUser user, string key, ParseException.ErrorCode code, string message)
        {
            string value = user.CopyFields().Where(field => field.Key == key).Select(field => field.Value as string).FirstOrDefault();
            if (!string.IsNullOrEmpty(value) && Rows(ParseUser.CLASS_NAME).Any(row => row.ObjectId != user.ObjectId && Equals(ValueOf(row, key), value)))
            {
                throw new ParseException(code, message);
            }
        }

        private static Row Find(string className, string objectId)
        {
            return _rows.FirstOrDefault(row => row.ClassName == className && row.ObjectId == objectId);
        }

        private static object Encode(object value)
        {
            return FieldValues.Copy(value, item =>
            {
                if (item is ParseObject target)
                {
                    return new Pointer(target.ClassName, target.ObjectId);
                }
                return item is ParseACL acl ? acl.Clone() : item;
            });
        }

        private static object Decode(object value, List<string> includes)
        {
            if (value is Pointer pointer)
            {
                Row row = includes != null ? Find(pointer.ClassName, pointer.ObjectId) : null;
                if (row != null)
                {
                    return Materialise(row, includes);
                }
                ParseObject shell = ParseObject.Create(pointer.ClassName);
                shell.Load(pointer.ObjectId, null, null, null);
                return shell;
            }
            return value is ParseACL acl ? acl.Clone() : value;
        }

        /// <summary>
        /// The include paths below key, or null when key is not included.
        /// </summary>
        private static List<string> SubIncludes(IEnumerable<string> includes, string key)
        {
            List<string> result = null;
            foreach (string path in includes ?? Enumerable.Empty<string>())
            {
                if (path == key)
                {
                    result = result ?? new List<string>();
                }
                else if (path.StartsWith(key + ".", StringComparison.Ordinal))
                {
                    (result = result ?? new List<string>()).Add(path.Substring(key.Length + 1));
                }
            }
            return result;
        }

        private static object Normalise(object value)
        {
            if (value is ParseObject target)
            {
                return new Pointer(target.ClassName, target.ObjectId);
            }
            if (value is IConvertible && !(value is string) && !(value is DateTime) && !(value is bool) && !(value is char))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            return value;
        }

        private static string NewId(int length)
        {
            StringBuilder id = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                id.Append(_ID_CHARACTERS[_random.Next(_ID_CHARACTERS.Length)]);
            }
            return id.ToString();
        }
        #endregion

        #region Users
        internal static ParseUser LogIn(string username, string password)
        {
            Row row = Rows(ParseUser.CLASS_NAME).FirstOrDefault(candidate => Equals(ValueOf(candidate, ParseUser.USERNAME_KEY), username));
            string stored;
            if (row == null || !_passwords.TryGetValue(row.ObjectId, out stored) || stored != password)
            {
                throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
            }
            return (ParseUser)Materialise(row, null);
        }

        internal static void CheckEmail(string email)
        {
            if (string.IsNullOrEmpty(email) || !Rows(ParseUser.CLASS_NAME).Any(row => Equals(ValueOf(row, ParseUser.EMAIL_KEY), email)))
            {
                throw new ParseException(ParseException.ErrorCode.EmailNotFound, "No user found with email " + email + ".");
            }
        }

        /// <summary>
        /// The user linked to the Facebook id, or a new user with a generated username linked to it.
        /// </summary>
        internal static ParseUser LogInWithFacebook(string facebookId)
        {
            // The Facebook id is taken as given: no access token is checked with Facebook, as the
            // Parse server does. A returning player is found only through links made earlier in
            // this process.
            string userId;
            Row row = _facebookLinks.TryGetValue(facebookId, out userId) ? Find(ParseUser.CLASS_NAME, userId) : null;
            if (row != null)
            {
                return (ParseUser)Materialise(row, null);
            }
            ParseUser user = (ParseUser)ParseObject.Create(ParseUser.CLASS_NAME);
            user.Username = NewId(25).ToLowerInvariant();
            Save(user, true);
            _facebookLinks[facebookId] = user.ObjectId;
            return user;
        }

        internal static bool IsLinked(ParseUser user)
        {
            return user.ObjectId != null && _facebookLinks.ContainsValue(user.ObjectId);
        }

        internal static void Link(ParseUser user, string facebookId)
        {
            if (user.ObjectId == null)
            {
                throw new ParseException(ParseException.ErrorCode.OtherCause, "A user must be signed up before it is linked.");
            }
            string linkedId;
            if (_facebookLinks.TryGetValue(facebookId, out linkedId) && linkedId != user.ObjectId)
            {
                throw new ParseException(ParseException.ErrorCode.AccountAlreadyLinked, "This Facebook account is already linked to another user.");
            }
            RemoveLinks(user.ObjectId);
            _facebookLinks[facebookId] = user.ObjectId;
        }

        internal static void Unlink(ParseUser user)
        {
            if (user.ObjectId != null)
            {
                RemoveLinks(user.ObjectId);
            }
        }

        private static void RemoveLinks(string userId)
        {
            foreach (string facebookId in _facebookLinks.Where(link => link.Value == userId).Select(link => link.Key).ToList())
            {
                _facebookLinks.Remove(facebookId);
            }
        }
        #endregion
    }
}
