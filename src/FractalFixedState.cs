using System;

namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in int fixed point, converted by the kernel's own toFixed.
	/// </summary>
	internal struct FractalFixedState
	{
		public int Re, Im, ReStep, ImStep;
		public int FirstRow, FirstColumn, RowStride;
		public Canvas Canvas;

		public FractalFixedState(FractalDoubleState view, Func<float, int> toFixed)
		{
			this.Re = toFixed((float)view.Re);
			this.Im = toFixed((float)view.Im);
			this.ReStep = toFixed((float)view.ReStep);
			this.ImStep = toFixed((float)view.ImStep);
			this.FirstRow = view.FirstRow;
			this.FirstColumn = view.FirstColumn;
			this.RowStride = view.RowStride;
			this.Canvas = view.Canvas;
		}
	}
}
