namespace LANNOTRA
{
    /// <summary>
    /// A module's plug-in: opens the settings and monitor dialog for the module that io reaches.
    /// </summary>
    public interface IPlugin
    {
        void Execute(CIO io, bool ifOffline);
    }
}
