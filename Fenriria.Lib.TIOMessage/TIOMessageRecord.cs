/*
 * Base for list records, giving them the same reflection-based property dump and name-based
 * property copying that messages use.
 */
namespace Fenriria.Lib.TIOMessage
{
    public class TIOMessageRecord
    {
        public override string ToString()
        {
            return TIOMessageCore.ObjectToString(this);
        }

        public void TransferContent(object destination)
        {
            TIOMessageCore.TransferObjectContent(this, destination);
        }
    }
}
