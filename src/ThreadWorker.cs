/*
 * Runs a benchmark on a worker thread in step with a controller. Each round sets ReadySignal,
 * waits on StartSignal, calls RunOnce up to Iterations times when Enabled, then sets ReadySignal
 * again and waits on ResumeSignal.
 */
using System.Threading;

namespace Benchmarks
{
  internal class ThreadWorker
	{

		public IBenchmark Benchmark;

		public EventWaitHandle StartSignal;

		public EventWaitHandle ResumeSignal;

		public EventWaitHandle ReadySignal;

		public int ThreadIndex;

		public bool Enabled;

		public bool Succeeded;

		public int Rounds;

		public int Iterations;

		public void RunWorker()
		{
			Thread.BeginThreadAffinity();
			int round = 0;
			if (0 < this.Rounds)
			{
				do
				{
					this.ReadySignal.Set();
					this.StartSignal.WaitOne();
					if (this.Enabled)
					{
						int iteration = 0;
						if (0 < this.Iterations)
						{
							do
							{
								// The first failing RunOnce ends this round's iterations but not
								// the remaining rounds. Succeeded keeps the last result, and it is
								// left unchanged when Enabled is false or Iterations is 0.
								bool ok = this.Benchmark.RunOnce();
								this.Succeeded = ok;
								if (!ok)
								{
									break;
								}
								++iteration;
							}
							while (iteration < this.Iterations);
						}
					}
					this.ReadySignal.Set();
					this.ResumeSignal.WaitOne();
					++round;
				}
				while (round < this.Rounds);
			}
			if (!this.Succeeded)
			{
				this.ReadySignal.Set();
			}
			Thread.EndThreadAffinity();
		}
	}
}
