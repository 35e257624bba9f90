/*
 * Iterates z = z² + c in single precision across Vector<float>.Count adjacent columns at a time.
 * Lane q starts q × ImStep further along in the imaginary part, and its count is written to column
 * − q. Each vector then moves left by Count columns. Each row advances cRe by ReStep. No per-lane
 * escape mask is kept: a lane gains one on every pass in which its |z|² is within 4.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class SingleVectorMandelbrot : KernelBase
	{
		protected static float EscapeLimit = 4.0f;
		
		
		protected ValueType Data;
		
		
		
		public SingleVectorMandelbrot(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new SingleVectorMandelbrot(new SingleParams(view)));
		}
		

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			int row, column, lane, pixelColumn, iteration;
			Vector<int> inside, counts;
			Vector<float> rowStart, cRe, cIm, zRe, zIm, product, re2, im2, offsets;
			SingleParams view = (SingleParams)this.Data;
			float[] laneOffsets;
			Vector<float> limit = new Vector<float>(EscapeLimit);
			Vector<float> rowStep = new Vector<float>(view.ReStep);
			cRe = new Vector<float>(view.Re);
			
			Vector<float> columnStep = new Vector<float>(Vector<float>.Count * view.ImStep);
			
			// Each lane starts ImStep further along than the one before, so one vector covers Count
			// adjacent pixels.
			laneOffsets = new float[Vector<float>.Count];

			for (lane = 0; lane < Vector<float>.Count; lane++)
			{
				laneOffsets[lane] = view.ImStep * lane;
			}
			
			offsets = new Vector<float>(laneOffsets);
			row = view.FirstRow;
			while (row >= 0)
			{
				rowStart = new Vector<float>(view.Im);
				cIm = rowStart + offsets;
				column = view.FirstColumn;
				while (column >= 0)
				{
					zRe = cRe;
					zIm = cIm;
					counts = Vector<int>.Zero;
					// Counting down from 256 allows at most 256 passes. A lane inside on every
					// pass reaches 256, which the Min below cuts to 255.
					iteration = 256;
					do
					{
						product = new Vector<float>(2.0f) * zRe * zIm;
						re2 = zRe * zRe;
						im2 = zIm * zIm;
						inside = Vector.LessThanOrEqual(re2 + im2, limit);
						zRe = re2 - im2 + cRe;
						zIm = product + cIm;
						iteration--;
						// Inside lanes hold all ones, -1 as int, so subtracting the mask adds one
						// to each of them. A lane outside at the first test scores 0.
						counts = counts - inside;
						// The loop ends early only when every lane is outside on the same pass.
						if (Vector.EqualsAll(inside, Vector<int>.Zero))
						{
							break;
						}
					} while (iteration > 0);

					counts = Vector.Min(counts, new Vector<int>(255));
					pixelColumn = column;
					for (lane = 0; lane < Vector<float>.Count; lane++)
					{
						view.Canvas.SetPixel(row, pixelColumn, counts[lane]);
						pixelColumn--;
					}

					cIm = cIm + columnStep;
					column = column - Vector<float>.Count;
				}
				cRe = cRe + rowStep;
				row = row - view.RowStride;
			}

			return true;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool IsSingleVectorSupported()
		{
			return Vector.IsHardwareAccelerated && Vector<float>.Count > 1;
		}
	}
}
