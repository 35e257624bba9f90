using System.Runtime.InteropServices;

namespace Benchmarks
{
	/// <summary>
	/// A benchmark whose repeat is one call of Run.
	/// </summary>
	internal abstract class BenchmarkBase : IBenchmark
	{
		[return: MarshalAs (UnmanagedType.U1)]
		public abstract bool Run();

		public bool RunOnce()
		{
			return this.Run();
		}
	}
}
