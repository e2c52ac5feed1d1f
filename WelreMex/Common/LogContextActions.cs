/*
 * Describes a named, typed action, and is itself a list of the same type, so instances can hold
 * children.
 */
using System;
using System.Collections.Generic;

namespace WelreMex.Common
{
    internal class LogContextActions : List<LogContextActions>
    {
        public string Name { get; set; }

        public LogContextActionType Type { get; set; }

        public Action Action { get; set; }
    }
}
