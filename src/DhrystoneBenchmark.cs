/*
 * Runs Dhrystone's procedures as a benchmark worker. Records are RecordData structs boxed in
 * ValueType fields, so every update unboxes a copy, changes it and stores it back. RunDhrystone
 * creates one instance per runner thread with 64000 main-loop passes, runs the runner's timed
 * benchmark and scales the rating by 64000. Each instance owns its globals and arrays, so the
 * threads share no Dhrystone state.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class DhrystoneBenchmark : BenchmarkBase
	{
		/// <summary>
		/// PtrComp also holds a boxed record. A read through a cast works on a copy, which must be
		/// boxed back to take effect.
		/// </summary>
		public struct RecordData
		{
			public ValueType PtrComp;
			public long Discriminant;
			public long EnumComp;
			public long IntComp;
			public string StrComp;
			public long Counter;
			public string StrValue;
			public char Letter1;
			public char Letter2;
		}

		private int m_lNoRuns;
		private ValueType m_Ptr_Glob;
		private ValueType m_Next_Ptr_Glob;
		private long m_Int_Glob;
		private bool m_Bool_Glob;
		private char m_Ch_1_Glob;
		private char m_Ch_2_Glob;
		private long[] m_Arr_1_Glob;
		private long[,] m_Arr_2_Glob;

		public DhrystoneBenchmark(int a_l)
		{
			this.m_lNoRuns = a_l;
			this.m_Int_Glob = 0L;
			this.m_Bool_Glob = false;
			this.m_Ch_1_Glob = '\0';
			this.m_Ch_2_Glob = '\0';
			// The sizes 64 and 64 × 64 cover Proc_8's highest indices, index + 30 and index + 20,
			// for the index 8 that Run produces.
			this.m_Arr_1_Glob = new long[64];
			this.m_Arr_2_Glob = new long[64, 64];
			RecordData k, l;
			k = new RecordData();
			this.m_Ptr_Glob = k;
			l = new RecordData();
			this.m_Next_Ptr_Glob = l;

		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool RunDhrystone(BenchmarkRunner a_d)
		{
			int n;
			int k = a_d.ThreadCount;

			// Initialize all parts that are allowed to use in parallel
			a_d.Workers = new DhrystoneBenchmark[k];

			n = 0;
			if (0 < k)
			{
				do
				{
					a_d.Workers[n] = new DhrystoneBenchmark(64000);
					n++;
				} while (n < a_d.ThreadCount);
			}

			bool ret = a_d.RunBenchmark();

			a_d.ScaleRating(64000);
			a_d.SpecialData = 64000;
			return ret;
		}
		
		/// <summary>
		/// m_lNoRuns passes of Dhrystone 2.1's main loop. Enumeration values are Ident_1..Ident_5
		/// = 3, 71, 139, 211, 281. True when the globals end as Dhrystone documents them.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Run()
		{
			RecordData record = (RecordData)this.m_Ptr_Glob;
			record.PtrComp = this.m_Next_Ptr_Glob;
			record.Discriminant = 3L;
			record.EnumComp = 139L;
			record.IntComp = 40L;
			record.StrComp = "DHRYSTONE PROGRAM, SOME STRING";
			this.m_Ptr_Glob = record;
			string str1Loc = "DHRYSTONE PROGRAM, 1'ST STRING";
			this.m_Arr_2_Glob[8, 7] = 10L;
			for (int runIndex = 1; runIndex <= this.m_lNoRuns; runIndex++)
			{
				this.Proc_5();
				this.Proc_4();
				long int1Loc = 2L;
				long int2Loc = 3L;
				long int3Loc = 0L;
				string str2Loc = "DHRYSTONE PROGRAM, 2'ND STRING";
				long enumLoc = 71L;
				// With these strings Func_2 returns false, so m_Bool_Glob becomes true and stays
				// true for the final check.
				this.m_Bool_Glob = !this.Func_2(str1Loc, str2Loc);
				while (int1Loc < int2Loc)
				{
					int3Loc = this.Proc_7(int1Loc, int2Loc);
					int1Loc++;
				}
				this.Proc_8(this.m_Arr_1_Glob, this.m_Arr_2_Glob, int1Loc, int3Loc);
				this.Proc_1();
				// m_Ch_2_Glob is 'B' after Proc_4, so this loop runs for 'A' and 'B'. Func_1
				// against 'C' returns 3 for both, which never equals enumLoc 71, so the branch is
				// skipped with these values.
				for (char chIndex = 'A'; chIndex <= this.m_Ch_2_Glob; chIndex++)
				{
					if (enumLoc == this.Func_1(chIndex, 'C'))
					{
						enumLoc = this.Proc_6(3L, enumLoc);
						str2Loc = "DHRYSTONE PROGRAM, 3'RD STRING";
						int2Loc = runIndex;
						this.m_Int_Glob = runIndex;
					}
				}
				// Worked pass: int1Loc 3 and int3Loc 7 give int2Loc 9, then int1Loc = 9 / 7 = 1,
				// then int2Loc = 7 × 2 − 1 = 13, and Proc_2(1) gives 10 − 5 = 5.
				int2Loc = int2Loc * int1Loc;
				int1Loc = int2Loc / int3Loc;
				int2Loc = 7L * (int2Loc - int3Loc) - int1Loc;
				int1Loc = this.Proc_2(int1Loc);
			}
			// If m_lNoRuns is 0 the loop never runs and m_Int_Glob stays 0, so the check fails.
			return 5L == this.m_Int_Glob && this.m_Bool_Glob && 'A' == this.m_Ch_1_Glob && 'B' == this.m_Ch_2_Glob;
		}

		private void Proc_1()
		{
			// A boxed record can't be changed in place: it is unboxed, changed and boxed back.
			// Next_Record starts as a copy of Ptr_Glob.
			RecordData ptrVal = (RecordData)this.m_Ptr_Glob;
			RecordData nextRecord = ptrVal;
			ptrVal.IntComp = 5L;
			nextRecord.IntComp = ptrVal.IntComp;
			nextRecord.PtrComp = ptrVal.PtrComp;
			this.m_Ptr_Glob = ptrVal;
			nextRecord.PtrComp = this.Proc_3();
			// Run sets Discriminant to 3 and nextRecord starts as a copy, so this branch runs. In
			// it, Proc_6(139, 139) gives 71 and Proc_7(6, 10) gives 18.
			if (3L == nextRecord.Discriminant)
			{
				nextRecord.IntComp = 6L;
				nextRecord.EnumComp = this.Proc_6(ptrVal.EnumComp, nextRecord.EnumComp);
				nextRecord.PtrComp = ((RecordData)this.m_Ptr_Glob).PtrComp;
				nextRecord.IntComp = this.Proc_7(nextRecord.IntComp, 10L);
				this.m_Next_Ptr_Glob = nextRecord;
			}
			else
			{
				this.m_Ptr_Glob = nextRecord;
			}
		}

		private long Proc_2(long Int_Par_Ref)
		{
			long num;
			num = Int_Par_Ref + 10L;
			if ('A' == this.m_Ch_1_Glob)
			{
				num--;
				Int_Par_Ref = num - this.m_Int_Glob;
			}

			return Int_Par_Ref;
		}

		private ValueType Proc_3()
		{
			RecordData record = (RecordData)this.m_Ptr_Glob;
			record.IntComp = this.Proc_7(10L, this.m_Int_Glob);
			this.m_Ptr_Glob = record;
			return record.PtrComp;
		}

		/// <summary>
		/// m_Bool_Glob ends true when m_Ch_1_Glob is 'A' and otherwise keeps its value. Run calls
		/// Proc_5 first, so here it becomes true.
		/// </summary>
		private void Proc_4()
		{
			int num;
			if ('A' != this.m_Ch_1_Glob)
			{
				if (this.m_Bool_Glob)
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
			}
			else
			{
				num = 1;
			}

			this.m_Bool_Glob = num != 0;
			this.m_Ch_2_Glob = 'B';
		}

		private void Proc_5()
		{
			this.m_Ch_1_Glob = 'A';
			this.m_Bool_Glob = false;
		}

		/// <summary>
		/// Hex constants: 0x47 = 71, 0x8b = 139, 0xd3 = 211, 0x119 = 281. Mapping: 3 gives 3, 139
		/// gives 71, 281 gives 139, 211 gives 211, and 71 gives 211 while m_Int_Glob ≤ 100, else 3.
		/// </summary>
		private long Proc_6(long Enum_Val_Par, long Enum_Ref_Par)
		{
			long num2 = Enum_Val_Par;
			long num;
			if (Enum_Val_Par == 0x8bL)
			{
				num = num2;
			}
			else
			{
				num = 0xd3L;
			}

			num2 = num;
			if (Enum_Val_Par != 3L)
			{
				if (Enum_Val_Par != 0x47L)
				{
					if (Enum_Val_Par != 0x8bL)
					{
						if (Enum_Val_Par == 0x119L)
						{
							num2 = 0x8bL;
						}
					}
					else
					{
						num2 = 0x47L;
					}
				}
				else
				{
					long num3;
					if (this.m_Int_Glob <= 100L)
					{
						num3 = 0xd3L;
					}
					else
					{
						num3 = 3L;
					}

					num2 = num3;
				}
			}
			else
			{
				num2 = 3L;
			}

			return num2;
		}

		private long Proc_7(long Int_1_Par_Val, long Int_2_Par_Val)
		{
			return ((Int_2_Par_Val + Int_1_Par_Val) + 2L);
		}

		/// <summary>
		/// With Int_1_Par_Val 3 and Int_2_Par_Val 7, index is 8. Arr_1[8] and [9] get 7 and
		/// Arr_1[38] gets 8. Arr_2[8, 8] and [8, 9] get 8, Arr_2[8, 7] is incremented, and
		/// Arr_2[28, 8] gets 7.
		/// </summary>
		private void Proc_8(long[] Arr_1_Par_Ref, long[,] Arr_2_Par_Ref, long Int_1_Par_Val, long Int_2_Par_Val)
		{
			int num3;
			int index = (int) (Int_1_Par_Val + 5L);
			Arr_1_Par_Ref[index] = Int_2_Par_Val;
			Arr_1_Par_Ref[index + 1] = Arr_1_Par_Ref[index];
			int num2;
			long num = index;
			Arr_1_Par_Ref[index + 30] = num;
			num2 = num3 = index;
			if (index <= (index + 1))
			{
				do
				{
					Arr_2_Par_Ref[index, num2] = num;
					num2 = ++num3;
				} while (num3 <= (index + 1));
			}

			long num5 = Arr_2_Par_Ref[index, index - 1] + 1L;
			Arr_2_Par_Ref[index, index - 1] = num5;
			Arr_2_Par_Ref[index + 20, index] = Arr_1_Par_Ref[index];
			this.m_Int_Glob = 5L;
		}

		private long Func_1([MarshalAs (UnmanagedType.U2)] char Ch_1_Par_Val, [MarshalAs (UnmanagedType.U2)] char Ch_2_Par_Val)
		{
			if (Ch_1_Par_Val != Ch_2_Par_Val)
			{
				return 3L;
			}

			this.m_Ch_1_Glob = Ch_1_Par_Val;
			return 0x47L;
		}


		/// <summary>
		/// Compares Str_1[2] with Str_2[3]. For Run's strings these are 'R' and 'Y', so ch becomes
		/// 'A' and the result falls to CompareTo, where "1'ST" sorts before "2'ND" and the method
		/// returns false.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		private bool Func_2(string Str_1_Par_Ref, string Str_2_Par_Ref)
		{
			int index = 2;
			char ch = '\0';
			do
			{
				char ch2;
				char ch3 = Str_2_Par_Ref[index + 1];
				ch2 = Str_1_Par_Ref[index];
				if (ch2 == ch3)
				{
					this.m_Ch_1_Glob = ch2;
				}
				else
				{
					ch = 'A';
					index++;
				}
			} while (index <= 2);
			if (ch >= 'W' && ch < 'Z')
			{
				index = 7;
			}

			if ('R' == ch)
			{
				return true;
			}

			if (Str_1_Par_Ref.CompareTo(Str_2_Par_Ref) > 0)
			{
				this.m_Int_Glob = index + 7;
				return true;
			}

			return false;
		}


		[return: MarshalAs (UnmanagedType.I1)]
		private bool Func_3(long Enum_Par_Val)
		{
			return Enum_Par_Val == 0x8bL;
		}
	}
}
