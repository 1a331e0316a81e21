using System.Diagnostics;
namespace VelveZo
{
    /// <summary>
    /// Debug class that wraps the UnityEngine.Debug class.
    /// When running in a non-DEBUG environment, all calls to this class should be compiled away. Speeds up performance significantly when called frequently.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Methods below exist in calls only when the DEBUG symbol is defined; otherwise the
        /// compiler drops the call and its argument evaluation.
        /// </summary>
        private const string condition = "DEBUG";
        [Conditional(condition)]
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }
        [Conditional(condition)]
        public static void LogFormat(string format, params object[] args)
        {
            // Format strings use composite formatting, e.g. LogFormat("{0} hops", 3) logs "3
            // hops".
            UnityEngine.Debug.LogFormat(format, args);
        }
        [Conditional(condition)]
        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }
        [Conditional(condition)]
        public static void LogWarningFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }
        [Conditional(condition)]
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
        [Conditional(condition)]
        public static void LogErrorFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(format, args);
        }
        /// <summary>
        /// Assert has an empty body, so even in DEBUG builds a false condition is not reported.
        /// </summary>
        [Conditional(condition)]
        public static void Assert(bool condition, object message)
        {
        }
    }
}
