using EvnoLia.Results;

namespace Evrelin.Scale.External.RaspberryPi.Contracts;

public interface IBashCommandService
{
    Result<string> TryRun(string command);
}
