using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	/// <summary>
	/// A Mandelbrot kernel, whose repeat is one call of Render.
	/// </summary>
	internal abstract class KernelBase : IBenchmark
	{
		[return: MarshalAs (UnmanagedType.U1)]
		public abstract bool Render();

		public bool RunOnce()
		{
			return this.Render();
		}

		/// <summary>
		/// Runs one kernel per worker on a shared 320 by 200 canvas. The real axis goes from -2.0 in
		/// steps of 3.0/320, the imaginary axis is centred on 0 with the same step. create makes
		/// the kernel for one worker's view. The rating is scaled by the pixels a worker renders
		/// per pass; SpecialData is the packed canvas size and the secondary value its average. The
		/// canvas is saved to SpecialDataText when the host set it.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		protected static bool RunKernel(BenchmarkRunner runner, Func<FractalDoubleState, KernelBase> create)
		{
			Canvas canvas = new Canvas(0x00C80140);
			double step = 3.0 / canvas.Width;
			int threadCount = runner.ThreadCount;
			runner.Workers = new IBenchmark[threadCount];
			for (int index = 0; index < threadCount; index++)
			{
				FractalDoubleState view;
				view.FirstRow = canvas.Width - 1 - index;
				view.Re = -2.0 + index * step;
				view.ReStep = threadCount * step;
				view.FirstColumn = canvas.Height - 1;
				view.Im = -(canvas.Height - 1) * step / 2.0;
				view.ImStep = step;
				view.RowStride = threadCount;
				view.Canvas = canvas;
				runner.Workers[index] = create(view);
			}
			bool result = runner.RunBenchmark();
			runner.ScaleRating((double)canvas.Width * canvas.Height / threadCount);
			runner.SpecialData = canvas.GetPackedSize();
			runner.m_iSpecialData2 = (int)canvas.GetAverage();
			if (null != runner.SpecialDataText)
			{
				result &= canvas.SaveToFile(runner.SpecialDataText);
			}
			return result;
		}
	}
}
