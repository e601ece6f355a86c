// Stand-in for the Parse SDK's ParseACL: access rules that are kept with an object but not enforced.
namespace Parse
{
    /// <summary>
    /// Read and write access for an object: its owner may read and write, the public as set here.
    /// The local server keeps the values and does not enforce them.
    /// </summary>
    public class ParseACL
    {
        private readonly ParseUser _owner;

        public ParseACL(ParseUser owner)
        {
            _owner = owner;
        }

        public bool PublicReadAccess { get; set; }

        public bool PublicWriteAccess { get; set; }

        internal ParseACL Clone()
        {
            return new ParseACL(_owner) { PublicReadAccess = PublicReadAccess, PublicWriteAccess = PublicWriteAccess };
        }
    }
}
