// Stand-in for the Firebase Analytics SDK: prints each call on one line; it sends nothing.
using System;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string name;
        private readonly object value;

        public Parameter(string name, string value) { this.name = name; this.value = value; }

        public Parameter(string name, long value) { this.name = name; this.value = value; }

        public override string ToString() { return name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelUp = "level_up";
        public const string EventLevelEnd = "level_end";
        public const string EventPostScore = "post_score";
        public const string ParameterLevel = "level";
        public const string ParameterLevelName = "level_name";
        public const string ParameterScore = "score";
        public const string ParameterSuccess = "success";

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// Prints "Analytics: name p1=v1 p2=v2".
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = "Analytics: " + name;
            foreach (Parameter parameter in parameters)
            {
                line += " " + parameter;
            }
            // Unlike the real SDK, which sends the event to Firebase, this writes to standard
            // output, where the host also prints command results, so these lines appear among
            // them.
            Console.WriteLine(line);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Console.WriteLine("Analytics: screen " + screenName + " class=" + screenClass);
        }
    }
}
