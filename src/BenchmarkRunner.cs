/*
 * Drives one multithreaded benchmark run. A kernel entry point such as RunDhrystone fills Workers
 * with one IBenchmark per thread and calls RunBenchmark. RunBenchmark starts one thread per
 * worker, times them together in Stopwatch ticks and turns the measured span into a per-thread
 * rate in Rating. The caller configures the runner through the Set methods before a Run entry
 * point and reads Rating, TimerFrequency and the special data afterwards. Workers are coordinated
 * through two manual-reset events shared by all threads and one auto-reset event per worker.
 * Afterwards ScaleRating restores the thread total and applies the kernel's own factor.
 */
using System;
using System.Numerics;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Benchmarks
{
	internal class BenchmarkRunner 
	{
		/// <summary>
		/// Length in seconds that one calibrated pass aims for; RunBenchmark divides it by the
		/// measured seconds per repeat to get each worker's next Iterations.
		/// </summary>
		protected static double TargetSeconds = 30.0;
		protected static int BaseCount = 1;

		/// <summary>
		/// Largest number of handles WaitAllChunked gives one WaitHandle.WaitAll call. Each chunk
		/// gets the full timeout, so a wait over several chunks can last a multiple of it.
		/// </summary>
		protected static int ChunkSize = 64;
		protected static int Offset = 0;
		protected static int Limit = 100;
		/// <summary>
		/// Timeout for each WaitAllChunked call in RunBenchmark: 5 × 60000 ms, five minutes.
		/// </summary>
		protected static int WaitTimeoutMs = 5 * 60000;

		protected static int GetProcessorCount() { return Environment.ProcessorCount; }

		/// <summary>
		/// One worker per thread, set by the kernel entry point before RunBenchmark. Index i goes
		/// to thread i, so the array needs at least ThreadCount entries.
		/// </summary>
		public IBenchmark[] Workers;
		public int ThreadCount;
		public bool Enabled;
		public string SpecialDataText;
		// Specific data from the parallel task
		public int SpecialData;
		public int m_iSpecialData2;
		public bool HighPrecision;
		public int Priority;
		public uint Seed;
		public int Percentage;
		public double Rating;
		public long TimerFrequency;

		/// C'tor
		public BenchmarkRunner()
		{
			this.ThreadCount = 0;
			this.Workers = null;
			this.SpecialDataText = null;
			this.Enabled = false;
			this.HighPrecision = false;
			this.Priority = 0;
			this.Seed = 0u;
			this.Percentage = 0;
			this.TimerFrequency = 0;
			this.m_iSpecialData2 = 0;
			this.SpecialData = 0;
			this.Rating = 0.0;
		}

		/// <summary>
		/// Clamps to 1..Environment.ProcessorCount: zero or a negative value gives 1, and 32 on an
		/// 8-core machine gives 8.
		/// </summary>
		public void SetThreadCount(int a_i)
		{
			if (a_i < 1)
				ThreadCount = 1;
			else if (a_i > Environment.ProcessorCount)
				ThreadCount = Environment.ProcessorCount;
			else
				ThreadCount = a_i;
		}

		/// <summary>
		/// Copies the characters up to the first NUL into a managed string, so a_s must point at a
		/// NUL-terminated UTF-16 buffer.
		/// </summary>
		public unsafe void SetSpecialDataText (char* a_s)
		{
			SpecialDataText = new string (a_s);
		}

		/// <summary>
		/// Reinterprets the bits as int, so values above int.MaxValue come back negative from
		/// GetSpecialData.
		/// </summary>
		public void SetSpecialData(uint a_l)
		{
			SpecialData = (int)a_l;
		}

		/// <summary>
		/// The I1 marshalling makes native callers pass this bool as a single byte.
		/// </summary>
		public void SetEnabled([MarshalAs (UnmanagedType.I1)] bool a_b)
		{
			Enabled = a_b;
		}

		public void SetHighPrecision ([MarshalAs (UnmanagedType.I1)] bool a_b)
		{
			HighPrecision = a_b;
		}

		public void SetPriority (int a_i)
		{
			Priority = a_i;
		}

		public void SetSeed (uint a_l)
		{
			Seed = a_l;
		}

		/// <summary>
		/// Values outside 1..100 are ignored and the previous percentage stays in place.
		/// </summary>
		public void SetPercentage (int a_i)
		{ 
			if ((a_i > 0) && (a_i <= 100))
				Percentage = a_i;
		}

		public int GetSpecialData()
		{
			return SpecialData;
		}

		public int GetSpecialDataSecondary()
		{
			return m_iSpecialData2;
		}

		public string GetSpecialDataStr()
		{
			return SpecialDataText;
		}

		public long GetTimerFrequency()
		{
			return TimerFrequency;
		}

		/// <summary>
		/// Gives 32 in a 32-bit process and 64 in a 64-bit one, from the pointer size in bytes.
		/// </summary>
		public int GetPointerBits()
		{
			return IntPtr.Size * 8;
		}

		/// <summary>
		/// Packs major, minor and service-pack number into the top three bytes and leaves the low
		/// byte zero; each byte cast keeps only 8 bits of its part. Example: version 6.1 with
		/// "Service Pack 1" gives 0x06010100.
		/// </summary>
		public int GetOsVersionCode()
		{
			int servicePack;
			int major = Environment.OSVersion.Version.Major;
			int minor = Environment.OSVersion.Version.Minor;
			servicePack = 0;
			// Text that is still not a number once "Service Pack " is removed leaves servicePack
			// at 0, because the parse exception is swallowed.
			if (Environment.OSVersion.ServicePack.Length > 1)
			{
				try
				{
					servicePack = int.Parse(Environment.OSVersion.ServicePack.Replace("Service Pack ", ""));
				}
				catch (Exception)
				{
				}
			}

			return ((byte)major << 24) | ((byte)minor << 16) | ((byte)servicePack << 8);
		}

		public double GetRating()
		{
			return this.Rating;
		}

		/// <summary>
		/// RunBenchmark leaves a per-thread rate, so multiplying by ThreadCount restores the total
		/// and a_d applies the kernel's factor. Example: 1.5 with 4 threads and a_d 64000 gives
		/// 384000.
		/// </summary>
		public void ScaleRating(double a_d)
		{
			this.Rating = this.ThreadCount * a_d * this.Rating;
		}

		/// <summary>
		/// Runs one timed pass, or three with HighPrecision. In that case the first two passes only
		/// recalibrate Iterations, and only the last span reaches Rating. Returns false when a wait
		/// after releasing the workers fails, which also ends the passes early, or when a Join
		/// throws.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunBenchmark()
		{
			long timestamp = 0;
			int x, y;
			int numRuns = this.HighPrecision ? 3 : 1;

			Thread[] threads;
			EventWaitHandle[] waitHandles;

			int i;
			bool isOk;
			int actualRunsOnAllThreads;
			
			ThreadWorker[] tasks;
			
			this.TimerFrequency = Stopwatch.Frequency;
			actualRunsOnAllThreads = 0;
			isOk = true;
			
			
			int size = this.ThreadCount;
			ManualResetEvent enter, exit;
			exit = new ManualResetEvent(false);
			enter = new ManualResetEvent(false);
			waitHandles = new EventWaitHandle[size];
			tasks = new ThreadWorker[size];
			threads = new Thread[size];
			// The caller's priority is saved here and restored after the passes, but only when
			// Priority is nonzero, the one case in which it is changed.
			ThreadPriority priority = Thread.CurrentThread.Priority;
			y = this.Priority;
			int iterations;
			if ((0 != y))
			{
				// Any positive Priority maps to Highest and any negative one to Lowest; the size
				// of the value has no other effect.
				Thread.CurrentThread.Priority = (y <= 0) ? ThreadPriority.Lowest : ThreadPriority.Highest;
			}

			for (i = 0; i < this.ThreadCount; i++)
			{
				ThreadWorker task = new ThreadWorker();
				// Each worker gets its own auto-reset ReadySignal, while StartSignal and
				// ResumeSignal are the two manual-reset events that all threads share.
				EventWaitHandle item = new AutoResetEvent(false);

				tasks[i] = task;
				waitHandles[i] = item;
				task.ThreadIndex = i;
				task.Iterations = 3;
				task.Rounds = numRuns;
				task.Benchmark = this.Workers[i];
				task.StartSignal = enter;
				task.ResumeSignal = exit;
				task.ReadySignal = item;
				task.Enabled = true;
				task.Succeeded = true;
				// Without calibration every pass runs these repeats.
				actualRunsOnAllThreads += task.Iterations;
				ThreadStart start = new ThreadStart(task.RunWorker);
				threads[i] = new Thread(start);
				y = this.Priority;
				if ((0 != y))
				{
					threads[i].Priority = (y <= 0) ? ThreadPriority.Lowest : ThreadPriority.Highest;
				}
				threads[i].Start();
			}
			x = 1;
			if (1 <= numRuns)
			{
				while ( isOk )
				{
					// Waiting for every ReadySignal before enter is set keeps thread start-up out
					// of the timed span.
					this.WaitAllChunked(waitHandles, WaitTimeoutMs);
					// exit is closed before enter opens, and enter is closed again before exit
					// opens, so the two shared events are never set at the same time.
					exit.Reset();
					timestamp = Stopwatch.GetTimestamp();
					enter.Set();
					// The measured time is the span from setting enter until every ReadySignal has
					// fired again.
					isOk = this.WaitAllChunked(waitHandles, WaitTimeoutMs);
					timestamp = Stopwatch.GetTimestamp() - timestamp;
					enter.Reset();
					exit.Set();
					// Calibration: rescales each worker's Iterations so one pass takes about
					// TargetSeconds. Example: a 2 s pass with 3 iterations gives 0.667 s per
					// repeat, so the new count is 30 / 0.667 = 45.
					if (x < numRuns)
					{
						actualRunsOnAllThreads = 0;
						int worker = 0;
						if (0 < this.ThreadCount)
						{
							do
							{
								// A zero span keeps the old count instead of dividing by a zero
								// time per repeat.
								if (0 != timestamp)
								{
									double quant = (double)timestamp / this.TimerFrequency / tasks[worker].Iterations;
									iterations = (int)(TargetSeconds / quant);
									// Counts stay at least 1, so a repeat slower than
									// TargetSeconds still runs once per pass.
									tasks[worker].Iterations = (1 <= iterations) ? iterations : 1;
								}
								actualRunsOnAllThreads += tasks[worker].Iterations;
								worker++;
							}
							while (worker < this.ThreadCount);
						}
					}

					x++;
					if (x > numRuns)
						break;
				}
			}
			
			
			if (0 != Priority)
				Thread.CurrentThread.Priority = priority;


			// All threads are joined before the events are closed. An exception from Join marks
			// the run failed, but the remaining threads are still joined.
			for (x = 0; x < this.ThreadCount; x++)
			{
				try
				{
					threads[x].Join();
				}
				catch (Exception)
				{
					isOk = false;
				}
			}
			// Every worker has ended, so no one waits on these handles any more.
			foreach (EventWaitHandle handle in waitHandles)
				handle.Close();
			enter.Close();
			exit.Close();
			if (0 != timestamp)
			{
				// Repeats per second summed over all threads, then averaged per thread. Example:
				// 12 repeats in 2 × TimerFrequency ticks give 6 per second, or 1.5 with 4 threads.
				Rating = (double)TimerFrequency / timestamp * actualRunsOnAllThreads;
				
				// Score weighted on the number of used threads
				Rating = Rating / this.ThreadCount;
			}
			return isOk;
		}

		/// <summary>
		/// Waits on the handles in groups of at most ChunkSize, one group after another, and
		/// returns the last group's result. An empty array returns false without waiting.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool WaitAllChunked(WaitHandle[] waitHandles, int timeOut)
		{
			int sz = waitHandles.Length;
			int i = 0;
			int restCount, sz_tasks;
			EventWaitHandle[] part;

			bool isOk = false;
			
			/// Do not wait more than 64 handles
			if (0 < sz)
			{
				
				do {
					restCount = (sz - i);
					sz_tasks = (restCount >= ChunkSize) ? ChunkSize : restCount;
					part = new EventWaitHandle[sz_tasks];
					System.Array.Copy(waitHandles, i, part, 0, sz_tasks);

					isOk = WaitHandle.WaitAll(part, timeOut);
					i += sz_tasks;
				} while (i < sz);
			}
			return isOk;
		}

		/// <summary>
		/// Each Run entry point hands this runner to one kernel. The vector variants test hardware
		/// support first and otherwise run another kernel.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunKernelU()
		{
			return Dhrystone.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunDhrystone()
		{
			return DhrystoneBenchmark.RunDhrystone(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunKernelC()
		{
			return WhetstoneSingle.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunKernelX()
		{
			return MandelbrotDoubleDouble.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunKernelD()
		{
			return WhetstoneDouble.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunFixedPointMandelbrot()
		{
			return FixedPointMandelbrot.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunFixed48Kernel()
		{
			return Fixed48Kernel.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunSingleVectorMandelbrot()
		{
			if (SingleVectorMandelbrot.IsSingleVectorSupported())
				return SingleVectorMandelbrot.Execute(this);
			return MandelbrotSingle.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunDoubleVectorKernel()
		{
			if (DoubleVectorKernel.IsDoubleVectorSupported())
				return DoubleVectorKernel.Execute(this);
			return MandelbrotDouble.Execute(this);
		}

		/// <summary>
		/// Runs the same FixedPointMandelbrot kernel as RunFixedPointMandelbrot.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunInt64ScalarKernel()
		{
			return FixedPointMandelbrot.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunInt32VectorKernel()
		{
			// Falls back to the scalar fixed-point kernel when int vectors are not hardware
			// accelerated.
			if (Int32VectorKernel.IsIntVectorSupported())
				return Int32VectorKernel.Execute(this);
			return MandelbrotFixed.Execute(this);
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public bool RunInt64VectorKernel()
		{
			// Falls back to the scalar fixed-point kernel when long vectors are not hardware
			// accelerated.
			if (Int64VectorKernel.IsLongVectorSupported())
				return Int64VectorKernel.Execute(this);
			return FixedPointMandelbrot.Execute(this);
		}
	}
}
