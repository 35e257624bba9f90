/*
 * Runs four jobs on BenchmarkRunner, found by method name, expecting success, a positive rating
 * and the given special data. It also runs single Dhrystone repeats directly.
 */
using Xunit;

namespace Benchmarks.Tests
{
	public class DhrystoneWhetstoneTests
	{
		[Theory]
		[InlineData("RunKernelU", 1, 64000)]
		[InlineData("RunDhrystone", 2, 64000)]
		[InlineData("RunKernelC", 1, 640)]
		[InlineData("RunKernelD", 2, 640)]
		public void JobRunsThroughTheRunner(string job, int threads, int specialData)
		{
			BenchmarkRunner runner = new BenchmarkRunner();
			runner.SetThreadCount(threads);
			runner.SetEnabled(true);

			// Invoke returns the job's bool boxed as an object, hence the cast.
			Assert.True((bool)typeof(BenchmarkRunner).GetMethod(job).Invoke(runner, null));
			Assert.True(runner.GetRating() > 0);
			Assert.Equal(specialData, runner.GetSpecialData());
		}

		[Fact]
		public void OneDhrystoneRepeatEndsWithTheDocumentedGlobals()
		{
			Assert.True(new Dhrystone(10).RunOnce());
			Assert.True(new DhrystoneBenchmark(10).RunOnce());
		}
	}
}
