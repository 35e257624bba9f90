/*
 * Renders a Mandelbrot escape-time image in double precision. Execute has KernelBase.RunKernel
 * build one instance per view, and Render walks the view's rows and columns, storing each point's
 * iteration count in its Canvas.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
  internal class MandelbrotDouble : KernelBase
	{

		protected ValueType State;

		protected static double EscapeLimit = 4.0;

		public MandelbrotDouble(ValueType state)
		{
			this.State = state;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new MandelbrotDouble(view));
		}

		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Render()
		{
			FractalDoubleState view = (FractalDoubleState)this.State;
			double rowValue = view.Re;
			// Rows count down from FirstRow in steps of RowStride, and columns count down from
			// FirstColumn to 0. rowValue and columnValue advance by ReStep and ImStep.
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				double columnValue = view.Im;
				for (int column = view.FirstColumn; column >= 0; column--)
				{
					double re = rowValue;
					double im = columnValue;
					int iterations = 0;
					do
					{
						double cross = im * re;
						re *= re;
						im *= im;
						// re and im now hold the squares, so this tests |z|^2 > 4; cross was
						// computed before squaring. For rowValue 2 and columnValue 0: 4 > 4 fails
						// and re becomes 6, then 36 escapes with iterations = 1. Points that never
						// escape record 255.
						if (im + re > MandelbrotDouble.EscapeLimit)
						{
							break;
						}
						re = re - im + rowValue;
						im = cross + cross + columnValue;
						iterations++;
					}
					while (iterations < 255);
					view.Canvas.SetPixel(row, column, iterations);
					columnValue = view.ImStep + columnValue;
				}
				rowValue += view.ReStep;
			}
			return true;
		}
	}
}
