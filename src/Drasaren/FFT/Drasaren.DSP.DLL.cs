/*
 * Native library name, declared const so attribute arguments can reference it.
 */
namespace Drasaren.FFT
{
	internal static class DllConfig
	{
		internal const string dllName = "PrivarenDSP";
	}
}
