// Stand-in for UnityEngine.Debug: the engine cannot run here. Writes to the console; exceptions and
// errors are also kept in Loop.Errors for the host to check.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
            Loop.Errors.Add(message?.ToString());
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Loop.Errors.Add(exception.ToString());
        }
    }
}
