/*
 * Contract for finding an int offset in a scale's binary output stream.
 */
using System.IO;

using EvnoLia.Results;

namespace Evrelin.Scale.External.Contracts
{
	public interface IHidScaleStreamInspector
	{
		ValueResult<int> DetermineOffsetInScaleOutputStream(BinaryReader reader, int bufferSize, int offsetProbes, byte headerPrefix);
	}
}
