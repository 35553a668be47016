/*
 * Reads the product name from configuration once, at construction; Dispose only suppresses
 * finalization, because the class holds nothing else.
 */
using Microsoft.Extensions.Configuration;
using Evrelin.Scale.Options.Extensions;
using System;

namespace Evrelin.Scale.Services
{
    public sealed class DeviceModelProvider : IDeviceModelProvider
    {
        public DeviceModelProvider(IConfiguration configuration)
        {
            ProductName = configuration.ProductName();
        }

        public string ProductName { get; }

        public void Dispose()
        {
            GC.SuppressFinalize(obj: this);
        }
    }
}
