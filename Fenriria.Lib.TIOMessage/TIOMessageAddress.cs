/*
 * Holds one message endpoint as a numeric address and a name; a new address starts at -1, and
 * Clone makes a shallow member copy.
 */
namespace Fenriria.Lib.TIOMessage
{
    public class TIOMessageAddress
    {
        public TIOMessageAddress()
        {
            Address = -1;
        }
        public int Address { get; set; }
        public string Name { get; set; }

        public TIOMessageAddress Clone()
        {
            return (TIOMessageAddress)this.MemberwiseClone();
        }
    }
}
