/*
 * Runs counting Dhrystone workers through RunBenchmark with and without high precision and checks
 * how many times each worker's Run is called. It also checks SetThreadCount's clamping, and that
 * WaitAllChunked copes with more than 64 handles and returns false on a timeout or an empty array.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Benchmarks.Tests
{
	public class RunnerTests
	{
		private class CountingDhrystone : Dhrystone
		{
			public int Calls;

			public CountingDhrystone() : base(200)
			{
			}

			public override bool Run()
			{
				this.Calls++;
				return base.Run();
			}
		}

		private class QuickRunner : BenchmarkRunner
		{
			public QuickRunner()
			{
				// A short target keeps the calibrated passes brief.
				TargetSeconds = 0.05;
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RunBenchmarkRatesRealWorkersAndCalibratesInHighPrecision(bool highPrecision)
		{
			BenchmarkRunner runner = new QuickRunner();
			runner.SetThreadCount(2);
			runner.SetHighPrecision(highPrecision);
			CountingDhrystone[] workers = Enumerable.Range(0, runner.ThreadCount).Select(i => new CountingDhrystone()).ToArray();
			// Workers are set directly, bypassing RunKernel, so RunBenchmark repeats these
			// instances.
			runner.Workers = workers;

			Assert.True(runner.RunBenchmark());
			Assert.True(runner.GetRating() > 0);
			foreach (CountingDhrystone worker in workers)
			{
				// Uncalibrated, a worker repeats 3 times a pass; calibration resizes the repeats of
				// the two later passes to TargetSeconds.
				if (highPrecision)
					Assert.True(worker.Calls > 3 * 3, worker.Calls.ToString());
				else
					Assert.Equal(3, worker.Calls);
			}
		}

		[Fact]
		public void SetThreadCountClampsAndWaitAllChunkedWaitsPast64Handles()
		{
			BenchmarkRunner runner = new BenchmarkRunner();
			runner.SetThreadCount(0);
			Assert.Equal(1, runner.ThreadCount);
			runner.SetThreadCount(Environment.ProcessorCount + 1);
			Assert.Equal(Environment.ProcessorCount, runner.ThreadCount);

			// 70 handles is more than WaitHandle.WaitAll accepts in one call.
			WaitHandle[] handles = Enumerable.Range(0, 70).Select(i => new ManualResetEvent(true)).ToArray();
			Assert.True(runner.WaitAllChunked(handles, 1000));
			((ManualResetEvent)handles[69]).Reset();
			Assert.False(runner.WaitAllChunked(handles, 10));
			// An empty array is expected to give false, not true.
			Assert.False(runner.WaitAllChunked(new WaitHandle[0], 10));
		}
	}
}
