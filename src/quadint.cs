/*
 * A 128-bit two's-complement integer made of a signed high half and an unsigned low half;
 * Fixed48Kernel uses it to multiply Q48 values without losing the upper bits. Construction from
 * long sign-extends, and conversion to ulong keeps only the low half. Addition and subtraction
 * carry or borrow through an unsigned compare of the low halves. Multiplication splits each
 * operand into four 32-bit pieces and sums the shifted partial products.
 */
namespace Benchmarks
{
	struct quadint
	{
		private long high;
		private ulong Low;

		public quadint(ulong al, long ah)
		{
			this.high = ah;
			this.Low = al;
		}

		/// <summary>
		/// Sign extension: a negative value gets all ones in the high half.
		/// </summary>
		public quadint(long a)
		{
			if (a >= 0L)
				this.high = 0;
			else
				this.high = -1;
			this.Low = (ulong) a;
		}

		public quadint(ulong a)
		{
			this.high = 0L;
			this.Low = a;
		}


		public static explicit operator quadint(long u)
		{
			return new quadint(u);
		}

		public static explicit operator quadint(ulong u)
		{
			quadint num;

			num.high = 0L;
			num.Low = u;
			return num;
		}

		public static explicit operator ulong(quadint a)
		{
			return a.Low;
		}

		/// <summary>
		/// An unsigned wrap makes the new low half smaller than a.Low, which signals a carry of one
		/// into the high half.
		/// </summary>
		public static quadint operator +(quadint a, quadint b)
		{
			quadint sum = a;
			sum.Low = sum.Low + b.Low;
			sum.high = sum.high + b.high;
			if (sum.Low < a.Low)
				sum.high = sum.high + 1;
			return sum;
		}

		public static quadint operator -(quadint a, quadint b)
		{
			quadint difference = a;
			difference.Low = difference.Low - b.Low;
			difference.high = difference.high - b.high;
			if (difference.Low > a.Low)
				difference.high = difference.high - 1;
			return difference;
		}

		/// <summary>
		/// a's pieces from the top are num11, num8, num15, num19, and b's are num12, num10, num6,
		/// num4. Each pair whose weight is below 2^128 is added at its bit offset, and the others
		/// are left out. The result is the product modulo 2^128, so for two negative-one inputs it
		/// is one.
		/// </summary>
		public static quadint operator *(quadint a, quadint b)
		{
			ulong num3, num4, num6, num7, num10;
			long num9;
			ulong num12;
			quadint num13, num17, num18, num20, num21, num22, num23, num24, num25, num26, num27, num28;
			uint num15;
			uint num19;
			ulong num14;
			uint num11 = (((uint) (((long) a.high) >> 32)));
			uint num8 = (((uint) a.high));
			ulong num5 = a.Low;
			num15 = (((uint) (((ulong) num5) >> 32)));
			num19 = (((uint) num5));
			num9 = b.high;
			num12 = (((ulong) (((long) num9) >> 32)));
			num10 = (((ulong) (((long) num9) & ((long)4294967295u))));
			num7 = (((ulong) b.Low));
			num6 = (((ulong) num7) >> 32);
			num4 = (((ulong) num7) & ((ulong) 0xffffffffu));
			num28.high = ((long) 0L);
			num3 = num19;
			num28.Low = num3 * num4;
			num27.high = 0L;
			num14 = num15;
			num27.Low = num14 * num4;
			num26 = num27 << 32;
			num25.high = num8 * (((long) num4));
			num25.Low = 0L;
			num24.high = ((long) num11) * (((long) num4)) << 32;
			num24.Low = 0L;
			num23.high = 0L;
			num23.Low = num3 * num6;
			num22 = num23 << 32;
			num21.high = ((long) num15) * (((long) num6));
			num21.Low = 0L;
			num20.high = ((long) num8) * (((long) num6)) << 32;
			num20.Low = 0L;
			num18.high = ((long) num19) * (((long) num10));
			num18.Low = 0L;
			num17.high = ((long) (((ulong) num14) * (((ulong) num10)))) << 32;
			num17.Low = 0L;
			num13.high = ((long) (((ulong) num3) * (((ulong) num12)))) << 32;
			num13.Low = 0L;
			return num28 + num26 + num25 + num24 + num22 + num21 + num20 + num18 + num17 + num13;
		}

		/// <summary>
		/// Correct for n from 1 to 63, since C# masks 64-bit shift counts to six bits; n ≤ 0
		/// returns a unchanged.
		/// </summary>
		public static quadint operator <<(quadint a, int n)
		{
			quadint num;
			quadint num1 = a;
			if (n > 0)
			{
				ulong num3 = num1.Low;
				ulong num2 = (((ulong) num3) >> (64 - n));
				num1.Low = num3 << n;
				num1.high = (num1.high << n) | (long) num2;
			}

			num = num1;
			return num;
		}

		/// <summary>
		/// The high half shifts arithmetically, which keeps the sign, and its low n bits move into
		/// the top of Low.
		/// </summary>
		public static quadint operator >>(quadint a, int n)
		{
			quadint num;
			quadint num1 = a;
			if (n > 0)
			{
				long num3 = num1.high;
				ulong num2 = ((ulong) (((long) num3) << (64 - n)));
				num1.high = num3 >> n;
				num1.Low = ((((ulong) num1.Low) >> n)) | num2;
			}

			num = num1;
			return num;
		}

		public static bool operator ==(quadint lhs, quadint rhs)
		{
			return lhs.high == rhs.high && lhs.Low == rhs.Low;
		}

		public static bool operator !=(quadint lhs, quadint rhs)
		{
			return !(lhs == rhs);
		}

		public static bool operator <(quadint lhs, long rhs)
		{
			return lhs < new quadint(rhs);
		}

		/// <summary>
		/// Signed order on the high half first, then unsigned order on Low, which matches
		/// two's-complement order.
		/// </summary>
		public static bool operator <(quadint lhs, quadint rhs)
		{
			return lhs.high < rhs.high ||
			    (lhs.high == rhs.high && lhs.Low < rhs.Low);
		}

		
		public static bool operator >(quadint lhs, long rhs)
		{
			return new quadint(rhs) < lhs;
		}

		public static bool operator >(quadint lhs, quadint rhs)
		{
			return rhs < lhs;
		}
	}
}
