/*
 * Checks quadint, a 128-bit signed value built from a low ulong and a high long, against
 * BigInteger results reduced modulo 2^128. It does so over 2000 seeded random pairs and five
 * operations, and checks that DoubleDouble keeps the low part of a sum or product that one double
 * drops.
 */
using System;
using System.Numerics;
using Xunit;

namespace Benchmarks.Tests
{
	public class ArithmeticTests
	{
		private static readonly BigInteger Modulus = BigInteger.One << 128;

		private static quadint Quad(BigInteger value)
		{
			// Brings negative results into [0, 2^128). For example, -1 % 2^128 is -1, and adding
			// 2^128 gives 2^128-1. The unchecked cast of its upper half then makes high -1.
			value = (value % Modulus + Modulus) % Modulus;
			return new quadint((ulong)(value & ulong.MaxValue), (long)(ulong)(value >> 64));
		}

		private static BigInteger Signed(ulong low, long high)
		{
			// High is signed, so a negative high makes the whole value negative: high -1 with low
			// 0 is -2^64.
			return ((BigInteger)high << 64) + low;
		}

		[Fact]
		public void QuadintMatchesBigIntegerForSignedValues()
		{
			// The fixed seed makes every run check the same pairs.
			Random random = new Random(1);
			byte[] bytes = new byte[16];
			for (int n = 0; n < 2000; n++)
			{
				random.NextBytes(bytes);
				ulong lowA = BitConverter.ToUInt64(bytes, 0);
				long highA = BitConverter.ToInt64(bytes, 8);
				random.NextBytes(bytes);
				// Every other pair is two sign-extended longs, as the Q48 kernel multiplies.
				ulong lowB = BitConverter.ToUInt64(bytes, 0);
				long highB = 0 == n % 2 ? BitConverter.ToInt64(bytes, 8) : (long)lowB >> 63;
				if (0 != n % 2)
					highA = (long)lowA >> 63;
				quadint a = new quadint(lowA, highA), b = new quadint(lowB, highB);
				BigInteger bigA = Signed(lowA, highA), bigB = Signed(lowB, highB);
				// Shift runs from 1 to 63, never 0 or 64.
				int shift = 1 + n % 63;

				Assert.True(Quad(bigA * bigB) == a * b, "multiply " + bigA + " " + bigB);
				Assert.True(Quad(bigA + bigB) == a + b, "add " + bigA + " " + bigB);
				Assert.True(Quad(bigA - bigB) == a - b, "subtract " + bigA + " " + bigB);
				Assert.True(Quad(bigA << shift) == a << shift, "shift left " + bigA + " " + shift);
				// BigInteger's right shift keeps the sign, so quadint's is expected to be
				// arithmetic.
				Assert.True(Quad(bigA >> shift) == a >> shift, "shift right " + bigA + " " + shift);
			}
		}

		[Fact]
		public void DoubleDoubleKeepsTheLowPartOfASumAndAProduct()
		{
			// 1e-20 is far below the spacing of doubles near 1.0, so only the low part can hold
			// it. The double cast is expected to give the high part alone.
			DoubleDouble sum = new DoubleDouble(1.0) + new DoubleDouble(1e-20);
			Assert.Equal(1.0, (double)sum);
			Assert.Equal(1e-20, (double)(sum - new DoubleDouble(1.0)));

			// (1 + 2^-30)^2 = 1 + 2^-29 + 2^-60, and the 2^-60 is below what the high part holds.
			DoubleDouble factor = new DoubleDouble(1.0 + Math.Pow(2, -30));
			DoubleDouble square = factor * factor;
			Assert.Equal(1.0 + Math.Pow(2, -29), (double)square);
			Assert.Equal(Math.Pow(2, -60), (double)(square - new DoubleDouble(1.0 + Math.Pow(2, -29))));
		}
	}
}
