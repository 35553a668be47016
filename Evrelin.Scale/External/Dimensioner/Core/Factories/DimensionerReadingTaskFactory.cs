/*
 * Pairs a running port reader task with the cancellation token source created for it, so both can
 * be tracked together.
 */
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Factories;

public static class DimensionerReadingTaskFactory
{
    public static DimensionerReadingTask Create(Task task, CancellationTokenSource cancellationTokenSource)
    {
        return new DimensionerReadingTask(task, cancellationTokenSource);
    }
}
