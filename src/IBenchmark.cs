namespace Benchmarks
{
	/// <summary>
	/// One repeat of a benchmark's work, called by a worker thread Iterations times a round. False
	/// ends the worker's round.
	/// </summary>
	internal interface IBenchmark
	{
		bool RunOnce();
	}
}
