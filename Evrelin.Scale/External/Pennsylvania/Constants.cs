/*
 * Holds the command strings written to the scale and the response strings it may send back. The
 * provider's port probe writes the software-version command, while ReadAsync sends any command it
 * is given.
 */
namespace Evrelin.Scale.External.Pennsylvania;

public static class Constants
{
    public static class Commands
    {
        public const string SoftwareVersionNumber = "SVN";
        public const string SendNetWeight = "SNW";
    }

    public static class Responses
    {
        public const string ReadyForCommand = " Ready For Command.";
        public const string Diagnostic = "DIAGNOSTIC....";
        public const string BootSequence = "" +
            "" +
            "\0 8." +
            "\07." +
            "\06." +
            "\05." +
            "\04." +
            "\03." +
            "\02." +
            "\01." +
            "0.";
    }
}
