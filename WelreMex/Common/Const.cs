/*
 * Holds shared string constants: version labels and a session file extension.
 */
using System;

namespace WelreMex.Common
{
    public class Const
    {
        public const string Version = "1.1.0.0";
        public const string Release = "22-03";

        internal const string SessionFileExt = ".lvs";
    }
}
