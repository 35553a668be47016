/*
 * Contract for driving three dimensioner ports together. The ports are either named explicitly,
 * where each name may be null, or auto-detected, and readings go to the supplied callbacks under a
 * cancellation token.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Contracts
{
    public interface ITripletDimensionerManager
    {
        Task UseSerialDevicesAsync(string? portNameA, string? portNameB, string? portNameC,
           DimensionerReadingEvents dimensionerReadingEvents, Distance readingOffset, bool log, CancellationToken cancellationToken);

        Task UseAutoDetectedSerialDevicesAsync(DimensionerReadingEvents dimensionerReadingEvents, Distance readingOffset, bool log, CancellationToken cancellationToken);
    }
}
