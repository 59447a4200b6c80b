namespace Amazon {
    using System;
    using UnityEngine;

    [Flags]
    public enum LoggingOptions {
        None,
        Log4Net,
        SystemDiagnostics,
        UnityLogger
    }
    /// <summary>
    /// Ordered from least to most response logging: Never, OnError, Always.
    /// </summary>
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
