namespace Benchmarks
{
	/// <summary>
	/// One worker's part of a Mandelbrot view. Rows run from g down to 0 in steps of c (the
	/// thread count, so workers interleave rows): x is the real value of row g and k the real step
	/// between two of the worker's rows. Columns run from u down to 0: a is the imaginary value of
	/// column u and h the step to the next column. l is the canvas all workers share.
	/// </summary>
	internal struct FractalDoubleState
	{
		public double x, a, k, h;
		public int g, u, c;
		public Canvas l;
	}
}
