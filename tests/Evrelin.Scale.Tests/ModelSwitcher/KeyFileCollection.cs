namespace Evrelin.Scale.Tests.ModelSwitcher;

/// <summary>
/// Tests that touch the machine's hardware key file run one at a time and put back what was there before.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class KeyFileCollection : ICollectionFixture<KeyFileBackup>
{
    public const string Name = "Hardware key file";
}

public sealed class KeyFileBackup : IDisposable
{
    public static readonly string KeyFilePath = Path.Combine(Constants.HardwareKeyFileRootDir, Constants.HardwareKeyFileFolder, Constants.HardwareKeyFileName);

    private readonly byte[]? original = File.Exists(KeyFilePath) ? File.ReadAllBytes(KeyFilePath) : null;

    public void Dispose()
    {
        if (original is null)
        {
            if (File.Exists(KeyFilePath)) File.Delete(KeyFilePath);
            return;
        }

        File.WriteAllBytes(KeyFilePath, original);
    }
}
