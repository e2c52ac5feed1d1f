namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Article class.
    /// </summary>
    public class Article
    {
    }
}
