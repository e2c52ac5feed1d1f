/*
 * A list of message records that can create and append its own items; TransferObjectContent uses
 * it through INewMessageRecord to copy collections one record at a time.
 */
using System.Collections.Generic;

namespace Fenriria.Lib.TIOMessage
{
    public class TIOMessageItemList<T> : List<T>, INewMessageRecord where T : TIOMessageRecord, new()
    {
        public T New()
        {
            // The item is default-constructed and appended before being returned, so the caller
            // fills it in place.
            T tItem = new T();
            base.Add(tItem);

            return tItem;
        }

        public TIOMessageRecord NewRecord()
        {
            return New();
        }

        /// <summary>
        /// Formats the items as "[0] a; [1] b"; a null item shows nothing after its index.
        /// </summary>
        public string ToString()
        {
            string s = "";

            for (int i = 0; i < this.Count; i++)
            {
                s += (i == 0 ? "" : "; ") +
                     "[" + i.ToString() + "] " + this[i]?.ToString();
            }

            return s;
        }
    }
}
