using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class Int32VectorKernel : KernelBase
	{
		/// <summary>
		/// Scale is 2^11, so Limit stands for 4.0 in this fixed-point format.
		/// </summary>
		protected static int MaxDepth = 11, Scale = 2048, Limit = Scale * 4;


		protected ValueType Data;

		private static int ToFixed(float f)
		{
			// Rounds to the nearest step. Example: 1.5f gives 3072.
			return (int) (Scale * (double) f + 0.5);
		}

		public Int32VectorKernel(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new Int32VectorKernel(new FractalFixedState(view, ToFixed)));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FractalFixedState view = (FractalFixedState)this.Data;
			Vector<int> limit = new Vector<int>(Limit);
			Vector<int> scale = new Vector<int>(Scale);
			Vector<int> halfScale = new Vector<int>(Scale / 2);
			Vector<int> roundDown = new Vector<int>(1 - Scale / 2);
			Vector<int> rowStep = new Vector<int>(view.ReStep);
			Vector<int> columnStep = new Vector<int>(Vector<int>.Count * view.ImStep);
			int[] laneOffsets = new int[Vector<int>.Count];
			for (int lane = 0; lane < laneOffsets.Length; lane++)
			{
				laneOffsets[lane] = view.ImStep * lane;
			}
			Vector<int> offsets = new Vector<int>(laneOffsets);
			Vector<int> cRe = new Vector<int>(view.Re);
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				// Lane q is q columns further along, so one vector covers Count adjacent pixels.
				Vector<int> cIm = new Vector<int>(view.Im) + offsets;
				for (int column = view.FirstColumn; column >= 0; column -= Vector<int>.Count)
				{
					Vector<int> zRe = cRe;
					Vector<int> zIm = cIm;
					Vector<int> alive = new Vector<int>(-1);
					Vector<int> counts = Vector<int>.Zero;
					int iterations = 0;
					do
					{
						// Vectors have no shifts here. Dividing by Scale / 2 gives the doubled cross term;
						// a negative product is lowered first so that it rounds down as a shift does.
						Vector<int> product = zRe * zIm;
						product = (product + Vector.BitwiseAnd(Vector.LessThan(product, Vector<int>.Zero), roundDown)) / halfScale;
						Vector<int> re2 = zRe * zRe / scale;
						Vector<int> im2 = zIm * zIm / scale;
						// A lane stops counting at its first escape, whatever its values do after.
						alive = Vector.BitwiseAnd(alive, Vector.LessThanOrEqual(re2 + im2, limit));
						if (Vector.EqualsAll(alive, Vector<int>.Zero))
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
					for (int lane = 0; lane < Vector<int>.Count; lane++)
					{
						view.Canvas.SetPixel(row, column - lane, counts[lane]);
					}
					cIm += columnStep;
				}
				cRe += rowStep;
			}
			return true;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool IsIntVectorSupported()
		{
			// Requires acceleration and more than one int lane.
			return Vector.IsHardwareAccelerated && Vector<int>.Count > 1;
		}
	}
}
