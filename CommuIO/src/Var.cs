namespace Utility
{
    /// <summary>
    /// The messages the dialogs show when a module's communication or configuration fails.
    /// </summary>
    public static class Var
    {
        public static string communicationConfigInfo = "The module does not answer. Check the port, baud rate, address and checksum.";
        public static string communicationConfigError = "The module did not take the configuration. Check the values and try again.";
        public static string possibleInitConfigInfo = "The module may be in INIT mode: check its INIT switch and its settings.";
    }
}
