using System;

namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// The checks that a <see cref="RiaSession"/> runs; the flags combine.
    /// </summary>
    [Flags]
    public enum RiaSessionMode
    {
        /// <summary>No session checks.</summary>
        NoSessionChecks = 0,

        /// <summary>Elements are sanitized (names, owners) when they are saved.</summary>
        ElementSanitizeChecks = 1,

        /// <summary>The state of the system is checked when the session is flushed.</summary>
        DoSystemStateCheck = 2
    }
}
