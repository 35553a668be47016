namespace Evrelin.Scale.Enums
{
    /// <summary>
    /// The ordering of this enumeration requires that 
    /// the destruction process is fail-fast.
    /// </summary>
    public enum PowerLevel : byte
    {
        /// <summary>
        /// Members run from restarting the app up to shutting the device down; inserting a member
        /// breaks the ordering the summary requires.
        /// </summary>
        RestartApp,
        RestartDevice,
        ShutdownDevice
    }
}
