using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class DoubleVectorKernel : KernelBase
	{
		/// <summary>
		/// The escape test compares the squared magnitude with 4.0, that is, radius 2.
		/// </summary>
		protected static double Threshold = 4.0;
		protected ValueType Data;


		public DoubleVectorKernel(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new DoubleVectorKernel(view));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FractalDoubleState view = (FractalDoubleState)this.Data;
			Vector<double> limit = new Vector<double>(Threshold);
			Vector<double> rowStep = new Vector<double>(view.ReStep);
			Vector<double> columnStep = new Vector<double>(Vector<double>.Count * view.ImStep);
			double[] laneOffsets = new double[Vector<double>.Count];
			for (int lane = 0; lane < laneOffsets.Length; lane++)
			{
				laneOffsets[lane] = view.ImStep * lane;
			}
			Vector<double> offsets = new Vector<double>(laneOffsets);
			Vector<double> cRe = new Vector<double>(view.Re);
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				// Lane q is q columns further along, so one vector covers Count adjacent pixels.
				Vector<double> cIm = new Vector<double>(view.Im) + offsets;
				for (int column = view.FirstColumn; column >= 0; column -= Vector<double>.Count)
				{
					Vector<double> zRe = cRe;
					Vector<double> zIm = cIm;
					Vector<long> alive = new Vector<long>(-1);
					Vector<long> counts = Vector<long>.Zero;
					int iterations = 0;
					do
					{
						// The cross term 2*re*im is taken before zRe and zIm are overwritten.
						Vector<double> product = new Vector<double>(2.0) * zRe * zIm;
						Vector<double> re2 = zRe * zRe;
						Vector<double> im2 = zIm * zIm;
						// A lane stops counting at its first escape, whatever its values do after.
						alive = Vector.BitwiseAnd(alive, Vector.LessThanOrEqual(re2 + im2, limit));
						if (Vector.EqualsAll(alive, Vector<long>.Zero))
						{
							break;
						}
						zRe = re2 - im2 + cRe;
						zIm = product + cIm;
						// True lanes hold -1, so subtracting the mask counts the lanes still inside.
						counts -= alive;
						iterations++;
					}
					while (iterations < 255);
					for (int lane = 0; lane < Vector<double>.Count; lane++)
					{
						view.Canvas.SetPixel(row, column - lane, (int)counts[lane]);
					}
					cIm += columnStep;
				}
				cRe += rowStep;
			}
			return true;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool IsDoubleVectorSupported()
		{
			// Requires acceleration and more than one double lane.
			return Vector.IsHardwareAccelerated && Vector<double>.Count > 1;

		}
	}
}
