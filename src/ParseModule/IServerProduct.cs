/*
 * Describes a product record: two string identifiers, a name, and lists of prices and stores held
 * as strings, all readable and writable.
 */
namespace ParseModule
{
    namespace LocalData
    {
        public interface IServerProduct
        {
            string ProductId
            {
                get;
                set;
            }

            string SecondaryId
            {
                get;
                set;
            }

            string Name
            {
                get;
                set;
            }

            System.Collections.Generic.List<string> Prices
            {
                get;
                set;
            }

            System.Collections.Generic.List<string> Stores
            {
                get;
                set;
            }
        }   
    }
}
