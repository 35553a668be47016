/*
 * Writes the three axis sensor options as indented JSON to a temporary file and passes that file's
 * path as a process argument. The base class supplies the ConfigureProcessStartInfo hook that this
 * fills in. It first tries a fixed file name in the temp folder, overwritten on each call. If that
 * write fails for any reason, it falls back to a fresh temporary file.
 */
using Newtonsoft.Json;
using Evrelin.Scale.RaspberryPi.Records;
using System.Diagnostics;
using System.IO;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    public class Vl53l1xLaserDimensionerProxy : Scale.Abstract.ExternalProcessDimensionerProxyBase
    {
        private const string DefaultJsonConfigurationFileName = "4d-scale-vl53l1x-appsettings.json";

        private readonly Vl53l1xLaserSensorOptions x;
        private readonly Vl53l1xLaserSensorOptions y;
        private readonly Vl53l1xLaserSensorOptions z;

        private readonly JsonSerializerSettings jsonSettings;

        public Vl53l1xLaserDimensionerProxy(string cppAppPath, Vl53l1xLaserSensorOptions x, Vl53l1xLaserSensorOptions y, Vl53l1xLaserSensorOptions z) : base(cppAppPath)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            jsonSettings = new JsonSerializerSettings();
        }

        protected override void ConfigureProcessStartInfo(ProcessStartInfo processStartInfo)
        {
            // ArgumentList quotes the path itself, so a temp folder containing spaces still
            // arrives as one argument.
            processStartInfo.ArgumentList.Add(this.SaveOptionsFile());
        }

        private string SaveOptionsFile()
        {
            var dto = new Vl53l1xLaserDimensionerAppSettings(x, y, z);
            try
            {
                // File.WriteAllText overwrites any earlier copy under this fixed name.
                string physicalPath = Path.Combine(Path.GetTempPath(), Vl53l1xLaserDimensionerProxy.DefaultJsonConfigurationFileName);
                this.PersistConfigurationToDisk(physicalPath, dto);
                return physicalPath;
            }
            catch
            {
                // GetTempFileName creates a new empty file, which the serialized settings then
                // replace.
                string tmpPath = Path.GetTempFileName();
                this.PersistConfigurationToDisk(tmpPath, dto);
                return tmpPath;
            }
        }

        /// <summary>
        /// A utility method wrapping the saving of <paramref name="configuration"/> on <paramref name="physicalPath"/>.
        /// </summary>
        private void PersistConfigurationToDisk<T>(string physicalPath, T configuration)
        {
            var payload = JsonConvert.SerializeObject(configuration, Formatting.Indented, jsonSettings);
            File.WriteAllText(physicalPath, payload);
        }
    }
}
