namespace Benchmarks
{
	/// <summary>
	/// The Whetstone kernels, whose repeat is one call of Run.
	/// </summary>
	internal abstract class WhetstoneBase : BenchmarkBase
	{
	}
}
