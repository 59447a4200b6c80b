/*
 * Declares logging settings: LoggingOptions is a flags enum whose power-of-two values can be
 * combined, and two plain enums give response-logging and metrics-format choices.
 */
namespace Amazon {
    using System;
    using UnityEngine;

    [Flags]
    public enum LoggingOptions {
        None = 0,
        Log4Net = 1,
        SystemDiagnostics = 2,
        UnityLogger = 4
    }
    public enum ResponseLoggingOption {
        Never,
        OnError,
        Always
    }

    public enum LogMetricsFormatOption {
        Standard,
        JSON
    }
} // namespace Amazon
