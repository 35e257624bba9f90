/*
 * Performs the same escape-time render as the double version, but every coordinate and step is a
 * DoubleDouble, so positions keep about twice the precision of a double at a higher cost per
 * iteration.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	internal class MandelbrotDoubleDouble : KernelBase
	{

		protected ValueType Value;

		protected static double Limit = 4.0;

		public MandelbrotDoubleDouble(ValueType state)
		{
			this.Value = state;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new MandelbrotDoubleDouble(view));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FractalDoubleState view = (FractalDoubleState)this.Value;
			// Starting values and steps come from the view's doubles with Lo set to zero. Adding
			// the steps in DoubleDouble keeps their rounding error in Lo along each row and
			// column.
			DoubleDouble rowValue = new DoubleDouble(view.Re);
			DoubleDouble rowStep = new DoubleDouble(view.ReStep);
			DoubleDouble columnStep = new DoubleDouble(view.ImStep);
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				DoubleDouble columnValue = new DoubleDouble(view.Im);
				for (int column = view.FirstColumn; column >= 0; column--)
				{
					DoubleDouble re = rowValue;
					DoubleDouble im = columnValue;
					int iterations = 0;
					do
					{
						DoubleDouble cross = im * re;
						re = re * re;
						im = im * im;
						// This operator compares only Hi with Limit.
						if (im + re > MandelbrotDoubleDouble.Limit)
						{
							break;
						}
						re = re - im + rowValue;
						// cross + cross is 2 * im * re, the imaginary part of z squared.
						im = cross + cross + columnValue;
						iterations++;
					}
					while (iterations < 255);
					// Counts range from 0 to 255, and 255 means the point did not escape.
					view.Canvas.SetPixel(row, column, iterations);
					columnValue = columnValue + columnStep;
				}
				rowValue = rowValue + rowStep;
			}
			return true;
		}
	}
}
