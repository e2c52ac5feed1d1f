/*
 * Declares a two-state No or Yes enum, with No as value 0.
 */
namespace Fenriria.Lib.TIOMessage.Core
{
    public enum AutoDetection
    {
        No,
        Yes
    }
}
