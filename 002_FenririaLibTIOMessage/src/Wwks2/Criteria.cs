namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Criteria class.
    /// </summary>
    public class Criteria
    {
    }
}
