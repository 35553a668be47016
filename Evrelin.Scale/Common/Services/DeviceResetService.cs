/*
 * Resets user preferences and hardware calibration by deleting their settings files from the
 * content root. The content root is resolved again on every call.
 */
using Evrelin.Scale.Common.Configuration;
using Evrelin.Scale.Common.Contracts;

namespace Evrelin.Scale.Common.Services;

public class DeviceResetService : IDeviceResetService
{
	private readonly IAppContentRootProvider appContentRootProvider;

	public DeviceResetService(IAppContentRootProvider appContentRootProvider)
	{
		this.appContentRootProvider = appContentRootProvider;
	}

	public Task ResetTeamAsync()
	{
		return Task.CompletedTask;
	}

	public Task ResetUserPreferencesAsync()
	{
		var contentRoot = this.appContentRootProvider.ResolvePathToContentRoot();
		this.DeleteFile(contentRoot, Options.Constants.UserAppSettingsFileName);

		return Task.CompletedTask;
	}

    public Task ResetHardwareCalibrationAsync()
    {
        var contentRoot = this.appContentRootProvider.ResolvePathToContentRoot();
        this.DeleteFile(contentRoot, Options.Constants.HardwareCalibrationAppSettingsFileName);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The file name is joined to the content root, and deletion is skipped when the file is
    /// absent, so repeating a reset does nothing more.
    /// </summary>
    private void DeleteFile(string contentRoot, string fileName)
	{
		var fullFilename = Path.Combine(contentRoot, fileName);

		if (File.Exists(fullFilename))
		{
			File.Delete(fullFilename);
		}
	}
}
