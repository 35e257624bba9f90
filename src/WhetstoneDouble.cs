/*
 * Runs the Whetstone floating-point modules in double precision. Execute gives each thread an
 * instance built for 640 loops, and Run works through the modules in order, adding one result from
 * several of them to a checksum. Fields x, y, z, j, k, l and e1 are reused between modules. Module
 * 3 continues from e1 as module 2 left it, and the other modules set their inputs before looping.
 * Run returns true unless the final x plus the checksum is exactly zero.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
  internal class WhetstoneDouble : WhetstoneBase
	{

		private double x1;

		private double x2;

		private double x3;

		private double x4;

		private double x;

		private double y;

		private double z;

		private double t;

		private double t1;

		private double t2;

		private double[] e1;

		private int n1;

		private int n2;

		private int n3;

		private int n4;

		private int n5;

		private int n6;

		private int n7;

		private int n8;

		private int n9;

		private int n10;

		private int n11;

		private int j;

		private int k;

		private int l;

		/// <summary>
		/// Iteration counts scale with loops; with 640, n1 is 1280 and n8 is 512000. n5 and n10 are
		/// 0, so the loop guarded by n10 does not run.
		/// </summary>
		public WhetstoneDouble(int loops)
		{
			this.e1 = new double[4];
			this.t = 0.499975;
			this.t1 = 0.50025;
			this.t2 = 2.0;
			this.n1 = loops * 2;
			this.n2 = loops * 10;
			this.n3 = loops * 14;
			this.n4 = loops * 345;
			this.n5 = 0;
			this.n6 = loops * 95;
			this.n7 = loops * 32;
			this.n8 = loops * 800;
			this.n9 = loops * 616;
			this.n10 = 0;
			this.n11 = loops * 93;
		}

		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Run()
		{
			this.x1 = 1.0;
			this.x4 = -1.0;
			this.x3 = -1.0;
			this.x2 = -1.0;
			int loop1 = this.n1;
			if (1 <= loop1)
			{
				// Module 1 works on locals and writes them back once at the end. When n1 is below
				// 1, the fields keep their starting values.
				double scale = this.t;
				double px1 = this.x1;
				double px4 = -1.0;
				double px3 = this.x3;
				double px2 = -1.0;
				do
				{
					px1 = (px2 + px1 + px3 - px4) * scale;
					px2 = (px2 + px1 - px3 + px4) * scale;
					px3 = (px1 - px2 + px3 + px4) * scale;
					px4 = (px2 - px1 + px3 + px4) * scale;
					loop1--;
				}
				while (loop1 != 0);
				this.x1 = px1;
				this.x4 = px4;
				this.x3 = px3;
				this.x2 = px2;
			}
			double checksum = this.x4 + 0.0;
			this.e1[0] = 1.0;
			this.e1[3] = -1.0;
			this.e1[2] = -1.0;
			this.e1[1] = -1.0;
			int loop2 = 1;
			if (1 <= this.n2)
			{
				do
				{
					this.e1[0] = ((this.e1[1] + this.e1[0] + this.e1[2] - this.e1[3]) * this.t);
					this.e1[1] = ((this.e1[1] + this.e1[0] - this.e1[2] + this.e1[3]) * this.t);
					this.e1[2] = ((this.e1[0] - this.e1[1] + this.e1[2] + this.e1[3]) * this.t);
					this.e1[3] = ((this.e1[1] - this.e1[0] + this.e1[2] + this.e1[3]) * this.t);
					++loop2;
				}
				while (loop2 <= this.n2);
			}
			checksum += this.e1[3];
			int loop3 = 1;
			if (1 <= this.n3)
			{
				do
				{
					// Each pa call makes 6 passes over e1, so this module makes 6 * n3 passes in
					// total.
					this.pa(this.e1);
					++loop3;
				}
				while (loop3 <= this.n3);
			}
			this.j = 1;
			int count4 = this.n4;
			if (1 <= count4)
			{
				int loop4 = count4;
				// Toggles n4 times starting from 1. With 640 loops, n4 = 345 * 640 is even, so j
				// ends at 1.
				int flag = 1;
				do
				{
					flag = ((flag == 1) ? 0 : 1);
				}
				while (--loop4 != 0);
				this.j = flag;
			}
			checksum += (double)this.j;
			this.j = 1;
			this.k = 2;
			this.l = 3;
			int loop6 = 1;
			if (1 <= this.n6)
			{
				do
				{
					// Starting from j=1, k=2, l=3, every pass gives j = 1, k = 2 and l = 3 again.
					// So e1[1] = 2 + 1 + 3 = 6 and e1[0] = 3 * 2 * 1 = 6 on every pass, and the
					// indexes stay in range.
					int newJ = (this.l - this.k) * (this.k - this.j) * this.j;
					this.j = newJ;
					int newK = this.k * newJ;
					this.k = newK;
					int newL = (this.l - newK) * (this.j + newK);
					this.l = newL;
					this.e1[newL - 2] = (this.k + this.j + newL);
					this.e1[this.k - 2] = (this.l * this.k * this.j);
					++loop6;
				}
				while (loop6 <= this.n6);
			}
			this.y = 0.5;
			this.x = 0.5;
			this.z = 1.0;
			int loop7 = 1;
			if (1 <= this.n7)
			{
				do
				{
					double sinTermX = Math.Sin(this.x) * this.t2;
					double productX = Math.Cos(this.x) * sinTermX;
					this.x = Math.Atan(productX / (Math.Cos(this.x - this.y) + Math.Cos(this.y + this.x) - this.z)) * this.t;
					double sinTermY = Math.Sin(this.y) * this.t2;
					double productY = Math.Cos(this.y) * sinTermY;
					this.y = Math.Atan(productY / (Math.Cos(this.x - this.y) + Math.Cos(this.y + this.x) - this.z)) * this.t;
					++loop7;
				}
				while (loop7 <= this.n7);
			}
			checksum = this.x + checksum + this.y;
			this.z = 1.0;
			this.y = 1.0;
			this.x = 1.0;
			int loop8 = 1;
			if (1 <= this.n8)
			{
				do
				{
					// p3 receives copies of x and y, so z gets the same value on every pass: ((2t
					// + 1) * t + 2t) / 2.
					this.z = this.p3(this.x, this.y);
					++loop8;
				}
				while (loop8 <= this.n8);
			}
			checksum += this.z;
			this.j = 0;
			this.k = 1;
			this.l = 2;
			this.e1[this.j] = 1.0;
			this.e1[this.k] = 2.0;
			this.e1[this.l] = 3.0;
			int loop9 = 1;
			if (1 <= this.n9)
			{
				do
				{
					// p0 rotates e1 through j, k and l. Starting from 1, 2, 3, the first three
					// entries become 2, 3, 2, then 3, 2, 3, and keep alternating.
					this.p0();
					++loop9;
				}
				while (loop9 <= this.n9);
			}
			this.j = 2;
			this.k = 3;
			int loop10 = this.n10;
			if (1 <= loop10)
			{
				int jValue = this.j;
				int kValue = 3;
				do
				{
					jValue += kValue;
					kValue += jValue;
					jValue = kValue - jValue;
					kValue = kValue + jValue * -2;
				}
				while (--loop10 != 0);
				this.j = jValue;
				this.k = kValue;
			}
			// k is 3 here because the n10 loop does not run.
			checksum += (double)this.k;
			this.x = 0.75;
			int loop11 = 1;
			if (1 <= this.n11)
			{
				do
				{
					// sqrt(exp(ln x / t1)) equals x raised to 1 / (2 * t1), which is about 0.9995
					// for t1 = 0.50025. So x creeps up from 0.75 toward 1.
					this.x = Math.Sqrt(Math.Exp(Math.Log(this.x) / this.t1));
					++loop11;
				}
				while (loop11 <= this.n11);
			}
			return 0.0 != this.x + checksum;
		}

		[return: MarshalAs (UnmanagedType.U1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			int threadCount = runner.ThreadCount;
			runner.Workers = new WhetstoneDouble[threadCount];
			int index = 0;
			if (0 < threadCount)
			{
				do
				{
					runner.Workers[index] = new WhetstoneDouble(640);
					++index;
				}
				while (index < runner.ThreadCount);
			}
			bool result = runner.RunBenchmark();
			runner.ScaleRating(640.0);
			runner.SpecialData = 640;
			return result;
		}

		/// <summary>
		/// Makes six passes of the module 2 update, except that e[3] is divided by t2 instead of
		/// multiplied by t.
		/// </summary>
		private void pa(double[] e)
		{
			uint passes = 6u;
			do
			{
				e[0] = (e[1] + e[0] + e[2] - e[3]) * this.t;
				e[1] = (e[1] + e[0] - e[2] + e[3]) * this.t;
				e[2] = (e[0] - e[1] + e[2] + e[3]) * this.t;
				e[3] = (e[1] - e[0] + e[2] + e[3]) / this.t2;
				passes -= 1u;
			}
			while (passes > 0u);
		}

		private double p3(double x, double y)
		{
			double scale = this.t;
			x = (x + y) * scale;
			return ((x + y) * scale + x) / this.t2;
		}

		private void p0()
		{
			this.e1[this.j] = this.e1[this.k];
			this.e1[this.k] = this.e1[this.l];
			this.e1[this.l] = this.e1[this.j];
		}
	}
}
