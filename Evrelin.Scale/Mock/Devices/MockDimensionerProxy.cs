/*
 * Runs the mock dimensioner as an external process. When an .exe with the same name sits beside
 * the given .dll, that .exe is launched directly; otherwise the dotnet command is launched with
 * the dll's full path as its argument.
 */
using JetBrains.Annotations;
using Evrelin.Scale.Abstract;
using System.Diagnostics;
using System.IO;

namespace Evrelin.Scale.Mock.Devices;

[UsedImplicitly]
public class MockDimensionerProxy : ExternalProcessDimensionerProxyBase
{
    private const string DotNetCommand = "dotnet";
    private readonly string dllPath;

    public MockDimensionerProxy(string dllPath)
        : base(
            ExeFilePathExists(dllPath) ? ExeFilePath(dllPath) : DotNetCommand,
            ExeFilePathExists(dllPath))
    {
        this.dllPath = dllPath;
    }

    protected override void ConfigureProcessStartInfo(ProcessStartInfo processStartInfo)
    {
        var argumentList = processStartInfo.ArgumentList;
        // Only the dotnet fallback needs the dll argument; a relative path is expanded against the
        // current directory.
        if (!ExeFilePathExists(dllPath)) argumentList.Add(Path.GetFullPath(dllPath));
    }

    private static string ExeFilePath(string dllPath)
    {
        return Path.ChangeExtension(dllPath, ".exe");
    }

    private static bool ExeFilePathExists(string dllPath)
    {
        return File.Exists(ExeFilePath(dllPath));
    }
}
