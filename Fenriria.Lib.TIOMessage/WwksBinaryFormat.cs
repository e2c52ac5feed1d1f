/*
 * Names six binary definitions as plain enum values, numbered 0 to 5 in order.
 */
namespace Fenriria.Lib.TIOMessage
{
    public enum WwksBinaryFormat
    {
        WWKS114sDefinition,
        WWKS114sIntDefinition,
        MedimatDefinition,
        WWKS115Definition,
        Aura2009Definition,
        Aura2015Definition
    }
}
