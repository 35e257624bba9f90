namespace Benchmarks
{
	/// <summary>
	/// One worker's part of a Mandelbrot view. Rows run from FirstRow down to 0 in steps of
	/// RowStride (the thread count, so workers interleave rows): Re is the real value of FirstRow and
	/// ReStep the real step between two of the worker's rows. Columns run from FirstColumn down to
	/// 0: Im is the imaginary value of FirstColumn and ImStep the step to the next column. Canvas is
	/// the canvas all workers share.
	/// </summary>
	internal struct FractalDoubleState
	{
		public double Re, Im, ReStep, ImStep;
		public int FirstRow, FirstColumn, RowStride;
		public Canvas Canvas;
	}
}
