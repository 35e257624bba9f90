/*
 * Runs the Dhrystone integer benchmark. Execute gives each runner thread its own Dhrystone of
 * 64000 passes, and Run performs the passes and then checks the final globals. All procedures
 * share the instance fields, so the call order inside Run decides every value they read. Records
 * are structs held in ValueType fields: each read unboxes a copy and each write boxes a new
 * object, so a changed record must be stored back before later calls can see it.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	internal class Dhrystone : BenchmarkBase
	{

		/// <summary>
		/// Run and its procedures compute from PtrComp, Discr, EnumComp and IntComp. PtrComp holds
		/// another boxed record.
		/// </summary>
		public struct RecordType
		{
			public ValueType PtrComp;

			public int Discr;

			public int EnumComp;

			public int IntComp;

			public string StrComp;

			public int IntValue;

			public string StrValue;

			public char CharValue1;

			public char CharValue2;
		}

		/// <summary>
		/// Number of passes Run makes; Execute sets it to 64000.
		/// </summary>
		private int m_lNoRuns;

		private int[,] m_Arr_2_Glob;

		private int[] m_Arr_1_Glob;

		/// <summary>
		/// Boxed RecordType. Proc_1 and Proc_3 replace it with a new box after changing an unboxed
		/// copy.
		/// </summary>
		private ValueType m_Ptr_Glob;

		private ValueType m_Next_Ptr_Glob;

		private int m_Int_Glob;

		private bool m_Bool_Glob;

		private char m_Ch_1_Glob;

		private char m_Ch_2_Glob;

		public Dhrystone(int runs)
		{
			this.m_lNoRuns = runs;
			this.m_Int_Glob = 0;
			this.m_Bool_Glob = false;
			this.m_Ch_1_Glob = '\0';
			this.m_Ch_2_Glob = '\0';
			this.m_Arr_1_Glob = new int[64];
			this.m_Arr_2_Glob = new int[64, 64];
			// Both records start with every field zero or null; Run fills in the first one before
			// its loop.
			Dhrystone.RecordType record = default(Dhrystone.RecordType);
			record.IntComp = (record.Discr = (record.EnumComp = 0));
			record.StrComp = null;
			record.StrValue = null;
			record.IntValue = 0;
			record.CharValue1 = (record.CharValue2 = '\0');
			this.m_Ptr_Glob = record;
			Dhrystone.RecordType nextRecord = default(Dhrystone.RecordType);
			nextRecord.IntComp = (nextRecord.Discr = (nextRecord.EnumComp = 0));
			nextRecord.StrComp = null;
			nextRecord.StrValue = null;
			nextRecord.IntValue = 0;
			nextRecord.CharValue1 = (nextRecord.CharValue2 = '\0');
			this.m_Next_Ptr_Glob = nextRecord;
		}

		/// <summary>
		/// Each of the ThreadCount workers gets its own instance, so the fields are not shared
		/// between threads. The same 64000 count goes to ScaleRating and SpecialData.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			int threadCount = runner.ThreadCount;
			runner.Workers = new Dhrystone[threadCount];
			int index = 0;
			if (0 < threadCount)
			{
				do
				{
					runner.Workers[index] = new Dhrystone(64000);
					++index;
				}
				while (index < runner.ThreadCount);
			}
			bool result = runner.RunBenchmark();
			runner.ScaleRating(64000.0);
			runner.SpecialData = 64000;
			return result;
		}

		/// <summary>
		/// m_lNoRuns passes of Dhrystone 2.1's main loop. Enumeration values are Ident_1..Ident_5
		/// = 3, 71, 139, 211, 281. True when the globals end as Dhrystone documents them.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Run()
		{
			// PtrComp takes the box that m_Next_Ptr_Glob holds at this moment. When Proc_1 later
			// stores a new box in m_Next_Ptr_Glob, this reference does not change.
			Dhrystone.RecordType record = (Dhrystone.RecordType)this.m_Ptr_Glob;
			record.PtrComp = this.m_Next_Ptr_Glob;
			record.Discr = 3;
			record.EnumComp = 139;
			record.IntComp = 40;
			record.StrComp = "DHRYSTONE PROGRAM, SOME STRING";
			this.m_Ptr_Glob = record;
			string str1Loc = "DHRYSTONE PROGRAM, 1'ST STRING";
			// Proc_8 adds 1 to this cell on every pass, so it ends at 10 plus the number of runs.
			this.m_Arr_2_Glob[8, 7] = 10;
			for (int runIndex = 1; runIndex <= this.m_lNoRuns; runIndex++)
			{
				this.Proc_5();
				this.Proc_4();
				int int1Loc = 2;
				int int2Loc = 3;
				int int3Loc = 0;
				string str2Loc = "DHRYSTONE PROGRAM, 2'ND STRING";
				int enumLoc = 71;
				// Func_2 compares index 2 of the first string with index 3 of the second and finds
				// them unequal. Because the first string sorts lower, it returns false, so
				// m_Bool_Glob becomes true.
				this.m_Bool_Glob = !this.Func_2(str1Loc, str2Loc);
				// The loop body runs once: int3Loc = Proc_7(2, 3) = 7 and int1Loc becomes 3. This
				// keeps the later division by int3Loc nonzero.
				while (int1Loc < int2Loc)
				{
					int3Loc = this.Proc_7(int1Loc, int2Loc);
					int1Loc++;
				}
				// With int1Loc = 3, Proc_8 works at index 8 and sets m_Int_Glob to 5, which Proc_1
				// and the final check depend on.
				this.Proc_8(this.m_Arr_1_Glob, this.m_Arr_2_Glob, int1Loc, int3Loc);
				this.Proc_1();
				// Proc_4 set m_Ch_2_Glob to 'B', so this loop tries 'A' and 'B'. Func_1 returns 3
				// for both against 'C', which never equals enumLoc 71, so the branch body does not
				// run.
				for (char chIndex = 'A'; chIndex <= this.m_Ch_2_Glob; chIndex++)
				{
					if (enumLoc == this.Func_1(chIndex, 'C'))
					{
						enumLoc = this.Proc_6(3, enumLoc);
						str2Loc = "DHRYSTONE PROGRAM, 3'RD STRING";
						int2Loc = runIndex;
						this.m_Int_Glob = runIndex;
					}
				}
				// With int1Loc = 3 and int3Loc = 7: int2Loc = 9, then int1Loc = 1, then int2Loc =
				// 7 * 2 - 1 = 13, and Proc_2(1) gives 5.
				int2Loc = int2Loc * int1Loc;
				int1Loc = int2Loc / int3Loc;
				int2Loc = 7 * (int2Loc - int3Loc) - int1Loc;
				int1Loc = this.Proc_2(int1Loc);
			}
			return 5 == this.m_Int_Glob && this.m_Bool_Glob && 'A' == this.m_Ch_1_Glob && 'B' == this.m_Ch_2_Glob;
		}

		private void Proc_1()
		{
			// A boxed record can't be changed in place: it is unboxed, changed and boxed back.
			// Next_Record starts as a copy of Ptr_Glob.
			Dhrystone.RecordType ptrVal = (Dhrystone.RecordType)this.m_Ptr_Glob;
			Dhrystone.RecordType nextRecord = ptrVal;
			ptrVal.IntComp = 5;
			nextRecord.IntComp = ptrVal.IntComp;
			nextRecord.PtrComp = ptrVal.PtrComp;
			this.m_Ptr_Glob = ptrVal;
			// Proc_3 rewrites m_Ptr_Glob with IntComp 17 (10 + 5 + 2) and returns its PtrComp.
			nextRecord.PtrComp = this.Proc_3();
			// Discr is 3 from Run, so this branch is taken. EnumComp becomes Proc_6(139, 139) = 71
			// and IntComp becomes Proc_7(6, 10) = 18, and the record is stored in m_Next_Ptr_Glob.
			if (3 == nextRecord.Discr)
			{
				nextRecord.IntComp = 6;
				nextRecord.EnumComp = this.Proc_6(ptrVal.EnumComp, nextRecord.EnumComp);
				nextRecord.PtrComp = ((Dhrystone.RecordType)this.m_Ptr_Glob).PtrComp;
				nextRecord.IntComp = this.Proc_7(nextRecord.IntComp, 10);
				this.m_Next_Ptr_Glob = nextRecord;
			}
			else
			{
				this.m_Ptr_Glob = nextRecord;
			}
		}

		/// <summary>
		/// Returns Int_Par_Ref unchanged unless m_Ch_1_Glob is 'A'. In that case it returns
		/// Int_Par_Ref + 9 - m_Int_Glob, for example 1 + 9 - 5 = 5.
		/// </summary>
		private int Proc_2(int Int_Par_Ref)
		{
			int intLoc = Int_Par_Ref + 10;
			if ('A' == this.m_Ch_1_Glob)
			{
				intLoc--;
				Int_Par_Ref = intLoc - this.m_Int_Glob;
			}
			return Int_Par_Ref;
		}

		private ValueType Proc_3()
		{
			Dhrystone.RecordType record = (Dhrystone.RecordType)this.m_Ptr_Glob;
			record.IntComp = this.Proc_7(10, this.m_Int_Glob);
			this.m_Ptr_Glob = record;
			return record.PtrComp;
		}

		/// <summary>
		/// ORs m_Bool_Glob with the test m_Ch_1_Glob == 'A', and sets m_Ch_2_Glob to 'B', the upper
		/// bound of Run's character loop.
		/// </summary>
		private void Proc_4()
		{
			int boolLoc;
			if (this.m_Ch_1_Glob == 'A' || this.m_Bool_Glob)
			{
				boolLoc = 1;
			}
			else
			{
				boolLoc = 0;
			}
			this.m_Bool_Glob = (boolLoc != 0);
			this.m_Ch_2_Glob = 'B';
		}

		private void Proc_5()
		{
			this.m_Ch_1_Glob = 'A';
			this.m_Bool_Glob = false;
		}

		/// <summary>
		/// Maps 3 to 3, 139 to 71 and 281 to 139. It maps 71 to 3 when m_Int_Glob exceeds 100 and
		/// to 211 otherwise. Any other value gives 211.
		/// </summary>
		private int Proc_6(int Enum_Val_Par, int Enum_Ref_Par)
		{
			int result = Enum_Val_Par;
			result = (139 == Enum_Val_Par) ? result : 211;
			switch (Enum_Val_Par)
			{
			case 3:
				result = 3;
				break;
			case 71:
				result = ((this.m_Int_Glob > 100) ? 3 : 211);
				break;
			case 139:
				result = 71;
				break;
			case 281:
				result = 139;
				break;
			}
			return result;
		}

		private int Proc_7(int Int_1_Par_Val, int Int_2_Par_Val)
		{
			return Int_1_Par_Val + Int_2_Par_Val + 2;
		}

		/// <summary>
		/// Writes around index Int_1_Par_Val + 5. With 3 and 7: Arr_1[8] and Arr_1[9] become 7,
		/// Arr_1[38] becomes 8, Arr_2[8,8] and Arr_2[8,9] become 8, Arr_2[8,7] grows by 1 and
		/// Arr_2[28,8] gets 7. Every index must stay inside the 64-element and 64 by 64 arrays.
		/// </summary>
		private void Proc_8(int[] Arr_1_Par_Ref, int[,] Arr_2_Par_Ref, int Int_1_Par_Val, int Int_2_Par_Val)
		{
			int intLoc = Int_1_Par_Val + 5;
			Arr_1_Par_Ref[intLoc] = Int_2_Par_Val;
			Arr_1_Par_Ref[intLoc + 1] = Arr_1_Par_Ref[intLoc];
			Arr_1_Par_Ref[intLoc + 30] = intLoc;
			int intIndex = intLoc;
			// The loop fills columns intLoc and intLoc + 1 of row intLoc.
			if (intLoc <= intLoc + 1)
			{
				do
				{
					Arr_2_Par_Ref[intLoc, intIndex] = intLoc;
					++intIndex;
				}
				while (intIndex <= intLoc + 1);
			}
			int incremented = Arr_2_Par_Ref[intLoc, intLoc - 1] + 1;
			Arr_2_Par_Ref[intLoc, intLoc - 1] = incremented;
			Arr_2_Par_Ref[intLoc + 20, intLoc] = Arr_1_Par_Ref[intLoc];
			this.m_Int_Glob = 5;
		}

		/// <summary>
		/// When the two characters are equal, it stores the character in m_Ch_1_Glob and returns
		/// 71. Otherwise it returns 3 and leaves the global as it was.
		/// </summary>
		private int Func_1([MarshalAs (UnmanagedType.U2)] char Ch_1_Par_Val, [MarshalAs (UnmanagedType.U2)] char Ch_2_Par_Val)
		{
			if (Ch_1_Par_Val != Ch_2_Par_Val)
			{
				return 3;
			}
			this.m_Ch_1_Glob = Ch_1_Par_Val;
			return 71;
		}

		[return: MarshalAs (UnmanagedType.U1)]
		private bool Func_2(string Str_1_Par_Ref, string Str_2_Par_Ref)
		{
			int intLoc = 2;
			char chLoc = '\0';
			// Compares Str_1_Par_Ref[intLoc] with Str_2_Par_Ref[intLoc + 1]. A mismatch sets chLoc
			// to 'A' and moves intLoc to 3, which ends the loop.
			do
			{
				char ch2 = Str_2_Par_Ref[intLoc + 1];
				char ch1 = Str_1_Par_Ref[intLoc];
				if (ch1 == ch2)
				{
					this.m_Ch_1_Glob = ch1;
				}
				else
				{
					chLoc = 'A';
					intLoc++;
				}
			}
			while (intLoc <= 2);
			// chLoc here is '\0' or 'A', both below 'W', so selected is intLoc.
			int selected = ((chLoc < 'W' || chLoc > 'Y') ? intLoc : 7);
			intLoc = selected;
			if ('R' == chLoc)
			{
				return true;
			}
			// A positive CompareTo means the first string sorts after the second. In that case
			// m_Int_Glob becomes intLoc + 7.
			if (Str_1_Par_Ref.CompareTo(Str_2_Par_Ref) > 0)
			{
				this.m_Int_Glob = intLoc + 7;
				return true;
			}
			return false;
		}

		/// <summary>
		/// True only for 139.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		private bool Func_3(int Enum_Par_Val)
		{
			return 139 == Enum_Par_Val;
		}
	}
}
