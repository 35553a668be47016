/*
 * Determines the running Linux release as a nullable KnownLinuxRelease.
 */
using global::Evrelin.Scale.Enums;

namespace Evrelin.Scale.Contracts;

public interface ILinuxOsReleaseProvider
{
    KnownLinuxRelease? TryDetermineRelease();
}
