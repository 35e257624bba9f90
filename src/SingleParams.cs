/*
 * Narrows one worker's double-precision view to float. The row and column bounds, the row stride
 * and the shared canvas are copied unchanged.
 */
namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in float.
	/// </summary>
	internal struct SingleParams
	{
		public float Re, Im, ReStep, ImStep;
		public int FirstRow, FirstColumn, RowStride;
		public Canvas Canvas;

		public SingleParams(FractalDoubleState view)
		{
			this.Re = (float)view.Re;
			this.Im = (float)view.Im;
			this.ReStep = (float)view.ReStep;
			this.ImStep = (float)view.ImStep;
			this.FirstRow = view.FirstRow;
			this.FirstColumn = view.FirstColumn;
			this.RowStride = view.RowStride;
			this.Canvas = view.Canvas;
		}
	}
}
