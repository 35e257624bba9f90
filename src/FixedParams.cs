using System;

namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in long fixed point, converted by the kernel's own toFixed.
	/// </summary>
	internal struct FixedParams
	{
		public long Re, Im, ReStep, ImStep;
		public int FirstRow, FirstColumn, RowStride;
		public Canvas Canvas;

		public FixedParams(FractalDoubleState view, Func<double, long> toFixed)
		{
			this.Re = toFixed(view.Re);
			this.Im = toFixed(view.Im);
			this.ReStep = toFixed(view.ReStep);
			this.ImStep = toFixed(view.ImStep);
			this.FirstRow = view.FirstRow;
			this.FirstColumn = view.FirstColumn;
			this.RowStride = view.RowStride;
			this.Canvas = view.Canvas;
		}
	}
}
