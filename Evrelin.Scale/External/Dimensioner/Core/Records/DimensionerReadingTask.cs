/*
 * Pairs a running reading task with the source that cancels it.
 */
using System.Threading.Tasks;

namespace Evrelin.Scale.External.Dimensioner.Core.Records;

public record DimensionerReadingTask(
    Task Task,
    CancellationTokenSource CancellationTokenSource
    );
