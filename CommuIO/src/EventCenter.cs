namespace LANNOTRA
{
    /// <summary>
    /// Static events through which the core and the plug-ins report to whatever window listens.
    /// Config grades: 0 a command and its answer, 1 a message, 2 the port failed, 3 a
    /// configuration error, 4 status text, 5 the module may be in INIT mode.
    /// </summary>
    public static class EventCenter
    {
        public delegate void ConfigEventHandler(int grade, string title, string message);
        public delegate void ExceptionHandler(string exceptionSource, string msg);

        public static event ConfigEventHandler doConfigEvent;
        public static event ExceptionHandler ExceptionEvent;

        public static void Raise(string exceptionSource, string msg)
        {
            ExceptionHandler handler = ExceptionEvent;
            if (handler != null) handler(exceptionSource, msg);
        }

        public static void RaiseConfig(int grade, string title, string message)
        {
            ConfigEventHandler handler = doConfigEvent;
            if (handler != null) handler(grade, title, message);
        }
    }
}
