/*
 * Outcome categories for a context action, with fixed values 0 to 3.
 */
namespace WelreMex.Common
{
    internal enum LogContextActionType
    {
        Neutral = 0,
        Negative = 1,
        Positive = 2,
        Failed = 3
    }
}
