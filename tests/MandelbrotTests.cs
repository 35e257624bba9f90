/*
 * Renders the Mandelbrot kernels on two threads through BenchmarkRunner and reads back the image
 * each saves to a temporary file. Each kernel's average is checked against the scalar double
 * kernel, each vector kernel is compared pixel by pixel with its scalar twin, and the canvas file
 * layout is checked. Nested subclasses switch the fixed-point twins' static fields to the vector
 * kernels' fraction bits and set them back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Benchmarks.Tests
{
	public class MandelbrotTests
	{
		/// <summary>
		/// Lazy renders the double reference once and shares it across this class's checks.
		/// </summary>
		private static readonly Lazy<byte[]> ScalarDouble = new Lazy<byte[]>(() => Render(MandelbrotDouble.Execute, out _));

		// Runs one kernel job on 2 threads through the runner and returns the image it saves.
		private static byte[] Render(Func<BenchmarkRunner, bool> job, out BenchmarkRunner runner)
		{
			runner = new BenchmarkRunner();
			runner.SetThreadCount(2);
			runner.SetEnabled(true);
			// Setting SpecialDataText makes RunKernel save the canvas to that path.
			runner.SpecialDataText = Path.GetTempFileName();
			try
			{
				Assert.True(job(runner));
				byte[] file = File.ReadAllBytes(runner.SpecialDataText);
				// 8 header bytes for the two ints, then 320 by 200 one-byte pixels.
				Assert.Equal(8 + 64000, file.Length);
				return file.Skip(8).ToArray();
			}
			finally
			{
				File.Delete(runner.SpecialDataText);
			}
		}

		private static double Average(byte[] image)
		{
			return image.Average(p => (double)p);
		}

		[Theory]
		[InlineData("RunFixedPointMandelbrot")]
		[InlineData("RunInt64ScalarKernel")]
		[InlineData("RunSingleVectorMandelbrot")]
		[InlineData("RunDoubleVectorKernel")]
		[InlineData("RunFixed48Kernel")]
		[InlineData("RunKernelX")]
		[InlineData("RunInt32VectorKernel")]
		[InlineData("RunInt64VectorKernel")]
		public void JobDrawsTheSetThroughTheRunner(string job)
		{
			BenchmarkRunner runner;
			byte[] image = Render(r => (bool)typeof(BenchmarkRunner).GetMethod(job).Invoke(r, null), out runner);

			Assert.True(runner.GetRating() > 0);
			Assert.Equal(0x00C80140, runner.GetSpecialData());
			// SpecialDataSecondary is the canvas average truncated to an int.
			Assert.Equal((int)Average(image), runner.GetSpecialDataSecondary());
			// The set itself counts 255, the far outside 1 or 2: the view averages about 73.
			Assert.InRange(Average(image), Average(ScalarDouble.Value) - 3, Average(ScalarDouble.Value) + 3);
		}

		private class Q11 : MandelbrotFixed
		{
			/// <summary>
			/// Never constructed; it exists only so that Set can write the base's static fields.
			/// </summary>
			private Q11() : base(null)
			{
			}

			public static void Set(int bits)
			{
				FractionBits = bits;
				// The escape limit is 4 in the fixed scale: 11 bits gives a one of 2048 and a
				// limit of 8192.
				FixedOne = 1 << bits;
				EscapeLimit = FixedOne * 4;
			}
		}

		private class Q23 : FixedPointMandelbrot
		{
			private Q23() : base(null)
			{
			}

			public static void Set(int bits)
			{
				Shift = bits;
				One = 1L << bits;
				Bound = One * 4;
			}
		}

		// Each vector kernel against its scalar twin, the fixed-point twins set to the vector
		// kernel's precision.
		[Theory]
		[InlineData("SingleVector", 640)]
		[InlineData("DoubleVector", 0)]
		[InlineData("Int32Vector", 0)]
		[InlineData("Int64Vector", 0)]
		public void VectorKernelDrawsWhatItsScalarTwinDraws(string kernel, int differingPoints)
		{
			byte[] vector, scalar;
			switch (kernel)
			{
				case "SingleVector":
					// The vector kernel steps its lanes' columns Count at a time, so the float
					// rounding of a few points differs.
					vector = Render(SingleVectorMandelbrot.Execute, out _);
					scalar = Render(MandelbrotSingle.Execute, out _);
					break;
				case "DoubleVector":
					vector = Render(DoubleVectorKernel.Execute, out _);
					scalar = ScalarDouble.Value;
					break;
				case "Int32Vector":
					vector = Render(Int32VectorKernel.Execute, out _);
					Q11.Set(11);
					// The finally sets the bits back to 12 even if the render fails, since the
					// static fields outlive this check.
					try { scalar = Render(MandelbrotFixed.Execute, out _); } finally { Q11.Set(12); }
					break;
				default:
					vector = Render(Int64VectorKernel.Execute, out _);
					Q23.Set(23);
					try { scalar = Render(FixedPointMandelbrot.Execute, out _); } finally { Q23.Set(24); }
					break;
			}
			// The float kernels may differ in up to 640 pixels, one percent of 64000; the others
			// must match exactly.
			Assert.InRange(vector.Where((p, i) => p != scalar[i]).Count(), 0, differingPoints);
		}

		[Fact]
		public void CanvasSavesHeaderAndPixelsAndDropsPointsOutside()
		{
			Canvas canvas = new Canvas(0x00C80140);
			canvas.SetPixel(0, 0, 7);
			canvas.SetPixel(319, 199, 9);
			canvas.SetPixel(5, 3, 11);
			// An x of 320 and a y of 200 are each one past an edge; the sum check below shows they
			// write nothing.
			canvas.SetPixel(320, 0, 1);
			canvas.SetPixel(0, 200, 1);
			string path = Path.GetTempFileName();
			try
			{
				Assert.True(canvas.SaveToFile(path));
				byte[] file = File.ReadAllBytes(path);
				Assert.Equal(8 + 64000, file.Length);
				Assert.Equal(200, BitConverter.ToInt32(file, 0));
				Assert.Equal(320, BitConverter.ToInt32(file, 4));
				// Pixel (x, y) is stored at x * Height + y.
				Assert.Equal(7, file[8 + 0]);
				Assert.Equal(9, file[8 + 319 * 200 + 199]);
				Assert.Equal(11, file[8 + 5 * 200 + 3]);
				Assert.Equal(7 + 9 + 11, file.Skip(8).Sum(p => p));
				// The average is over all 64000 pixels, not only the set ones: 27 / 64000.
				Assert.Equal((7 + 9 + 11) / 64000.0, canvas.GetAverage());
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
