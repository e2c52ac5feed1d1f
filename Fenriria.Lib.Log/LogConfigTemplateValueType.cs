/*
 * Marks a log configuration template value as either a value or a constant.
 */
namespace Fenriria.Lib.Log {
    internal enum LogConfigTemplateValueType {
        Value,
        Constant
    }
}
