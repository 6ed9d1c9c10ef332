namespace Hello
{
    /// <summary>
    /// Receives log messages about requests: when they start, succeed or fail.
    /// </summary>
    interface IGALogger
    {
        /// <summary>
        /// Log generick log message.
        /// </summary>
        void log(string data);

        /// <summary>
        /// The request started.
        /// </summary>
        void logStartRequest(string url);

        /// <summary>
        /// The request was successfull.
        /// </summary>
        void logSuccessfulRequest(string url);

        /// <summary>
        /// The request failed.
        /// </summary>
        void logFailedRequest(string url, string error);
    }
}
