/*
 * Iterates z = z² + c per pixel in fixed point with 24 fraction bits, using plain 64-bit products
 * instead of a wide type. The row value is the real part and the column value the imaginary part.
 * Each pixel's count of completed iterations, at most 255, goes to the canvas.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class FixedPointMandelbrot : KernelBase
	{
		protected static int Shift = 24;
		protected static long One = 16777216L, Bound = One * 4L;
		protected ValueType Data;

		private static long ToFixed(double f)
		{
			return (long) (One * f + 0.5);
		}

		public FixedPointMandelbrot(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new FixedPointMandelbrot(new FixedParams(view, ToFixed)));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FixedParams view = (FixedParams)this.Data;
			long rowValue, re, im;
			int column, row, iterations;
			long columnValue;
			for (rowValue = view.Re, row = view.FirstRow; row >= 0;
				rowValue = view.ReStep + rowValue, row = row - view.RowStride)
			{
				
				columnValue = view.Im;
				for (column = view.FirstColumn; column >= 0;
					columnValue = view.ImStep + columnValue,
					column = column - 1)
				{
					re = rowValue;
					im = columnValue;
					iterations = 0;
					do
					{
						// Shifting by one bit less doubles the product, giving 2*im*re in fixed
						// point.
						long cross = (im * re) >> (Shift - 1);
						re = (re * re) >> Shift;
						im = (im * im) >> Shift;
						// re and im hold re² and im² here, so this tests |z|² > 4.0, with Bound as
						// 4 in Q24.
						if ((im + re) > Bound)
						{
							break;
						}
						// This is re² − im² + c for the real part, with the addition order
						// changed.
						re = rowValue - im + re;
						im = cross + columnValue;
						iterations++;
					} while (iterations < 255);
					view.Canvas.SetPixel(row, column, iterations);
				}
			}

			return true;
		}
	}
}
