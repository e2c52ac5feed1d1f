/*
 * Declares a three-way choice of default, lower or upper text content.
 */
namespace Fenriria.Lib.TIOMessage.Core
{
    public enum TextContent
    {
        Default,
        Lower,
        Upper
    }
}
