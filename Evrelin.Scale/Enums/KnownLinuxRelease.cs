namespace Evrelin.Scale.Enums
{
	// PlatformID=3 is Unix so Linux is the most specific designation https://technet.microsoft.com/en-us/library/ff428449(VS.85).aspx

	// Here we just map a subset of distributions. The dictionary includes most of the commercial distributions. 
	// Linux is really a collection of projects built on a common formula of the Linux kernel and user interface of GNU utilities. 
	// Tracking down each distribution is much more effort that is required. 
	public enum KnownLinuxRelease
    {
		/// <summary>
		/// Unknown is 0, so an unset release reads as Unknown.
		/// </summary>
		Unknown, // http://www.microsoft.com/resources/documentation/windows/xp/all/proddocs/en-us/getosver.mspx?mfr=true When PlatformID is Unix, a Windows operating system that provide support the POSIX subsystem, it provides no other clues. 
		/// <summary>
		/// Raspbian is kept separate from Debian, just as KnownOperatingSystem keeps Raspbian
		/// separate from Linux.
		/// </summary>
		Raspbian,
		Linux,
		LinuxMint,
		Ubuntu,
		Debian,
		Fedora
    }
}
