/*
 * Marks a component that also offers StopImmediately.
 */
namespace Evrelin.Scale.Contracts;

public interface ICanStopImmediately
{
    void StopImmediately();
}
