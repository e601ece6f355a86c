// Stand-in for the Parse SDK's ParseQuery<T>: immutable queries over one class of the in-memory server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// A query on one server class. Each builder method returns a new query and leaves this one as it
    /// was. Results come back as the class's registered subclass; pointer fields not named by Include
    /// are shells holding only their ObjectId.
    /// </summary>
    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string _className;
        private readonly List<Func<Row, bool>> _filters;
        private readonly List<string> _includes;
        private readonly string _orderKey;

        public ParseQuery(string className)
            : this(className, new List<Func<Row, bool>>(), new List<string>(), null)
        {
        }

        private ParseQuery(string className, List<Func<Row, bool>> filters, List<string> includes, string orderKey)
        {
            _className = className;
            _filters = filters;
            _includes = includes;
            _orderKey = orderKey;
        }

        /// <summary>
        /// Fetches the objects a pointer field (or a dotted path of them) refers to with the results.
        /// </summary>
        public ParseQuery<T> Include(string key)
        {
            return new ParseQuery<T>(_className, _filters, new List<string>(_includes) { key }, _orderKey);
        }

        /// <summary>
        /// Matches rows whose key equals value; an array field matches when it contains value.
        /// </summary>
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return Where(row => LocalServer.Matches(LocalServer.ValueOf(row, key), value));
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<object> items = values != null ? values.Cast<object>().ToList() : new List<object>();
            return Where(row => IsContainedIn(LocalServer.ValueOf(row, key), items));
        }

        public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<object> items = values != null ? values.Cast<object>().ToList() : new List<object>();
            return Where(row => !IsContainedIn(LocalServer.ValueOf(row, key), items));
        }

        /// <summary>
        /// Matches rows whose string field contains substring, or whose array field holds such a string.
        /// </summary>
        public ParseQuery<T> WhereContains(string key, string substring)
        {
            return Where(row =>
            {
                object field = LocalServer.ValueOf(row, key);
                IEnumerable<object> texts = field is string ? new[] { field } : field as IEnumerable<object> ?? Enumerable.Empty<object>();
                return texts.OfType<string>().Any(text => text.Contains(substring ?? string.Empty, StringComparison.Ordinal));
            });
        }

        /// <summary>
        /// Sorts ascending by key, missing values first; replaces an earlier order.
        /// </summary>
        public ParseQuery<T> OrderBy(string key)
        {
            return new ParseQuery<T>(_className, _filters, _includes, key);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return LocalServer.Run<IEnumerable<T>>(() => Execute());
        }

        /// <summary>
        /// Fails with ObjectNotFound when nothing matches.
        /// </summary>
        public Task<T> FirstAsync()
        {
            return LocalServer.Run(() =>
            {
                List<T> results = Execute();
                if (results.Count == 0)
                {
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
                }
                return results[0];
            });
        }

        /// <summary>
        /// Gives null when nothing matches.
        /// </summary>
        public Task<T> FirstOrDefaultAsync()
        {
            return LocalServer.Run(() => Execute().FirstOrDefault());
        }

        public Task<int> CountAsync()
        {
            return LocalServer.Run(() => Execute().Count);
        }

        private ParseQuery<T> Where(Func<Row, bool> filter)
        {
            return new ParseQuery<T>(_className, new List<Func<Row, bool>>(_filters) { filter }, _includes, _orderKey);
        }

        private static bool IsContainedIn(object field, List<object> items)
        {
            return items.Any(item => LocalServer.Matches(field, item));
        }

        private List<T> Execute()
        {
            IEnumerable<Row> rows = LocalServer.Rows(_className).Where(row => _filters.All(filter => filter(row)));
            if (_orderKey != null)
            {
                rows = rows.OrderBy(row => LocalServer.ValueOf(row, _orderKey), Comparer<object>.Create(LocalServer.Compare));
            }
            return rows.ToList().Select(row => (T)LocalServer.Materialise(row, _includes)).ToList();
        }
    }
}
