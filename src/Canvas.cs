/*
 * Holds an image with one byte per pixel, sized from one packed int. Kernels write it by row and
 * column, and it can be averaged or written to a file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class Canvas
	{
		protected byte[] Pixels;
		public int Width;
		public int Height;

		public Canvas(int aiWidthHeight)
		{
			int width, height;
			// Width comes from the low 16 bits and height from the high 16. Example: 0x00C80140
			// gives width 320 and height 200.
			width = aiWidthHeight & 0xFFFF;
			this.Width = width;

			height = (aiWidthHeight >> 16) & 0xFFFF;
			this.Height = height;

			int area = height * width;
			this.Pixels = new byte[area];
		}

		public int GetPackedSize()
		{
			return (Height << 16 | Width);
		}

		public void SetPixel(int x, int y, int ic)
		{
			if (x < Width)
			{
				int my = Height;
				if (y < my)
				{
					// Writes byte Height * x + y, so x picks a run of Height bytes. A write with x
					// ≥ Width or y ≥ Height is dropped.
					Pixels[my * x + y] = (byte) ic;
				}

			}
		}

		/// <summary>
		/// Sums all Width × Height bytes in storage order and divides by the area; a zero-sized
		/// canvas gives 0.0 / 0, which is NaN.
		/// </summary>
		public double GetAverage()
		{
			int wid;
			int y, offset;
			double mean;
			int width, height, length;

			
			height = this.Height;
			width = this.Width;

			
			double area = width * height;

			mean = 0.0d;
			length = height;
			if (0 < length)
			{
				offset = 0;

				y = length;
				do
				{
					wid = 0;
					length = width;
					if (0 < length)
					{
						byte[] bytesArr = Pixels;
						do
						{
							mean = bytesArr[offset + wid] + mean;
							wid = wid + 1;
						} while (wid < length);
					}
					offset = offset + width;
					y = y + -1;
				} while ((uint)y > 0u);
			}

			return mean / area;
		}


		/// <summary>
		/// Writes Height, then Width, as 4-byte ints in the machine's byte order, followed by the
		/// raw pixels. Any exception gives false, and the stream is disposed either way.
		/// </summary>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool SaveToFile(string sOutFileName)
		{
			FileStream stream = null;
			bool res = true;
			byte[] buffer;
			byte[] buffer2;
			byte[] buffer3;
			try
			{
				stream = File.Create(sOutFileName);
				buffer3 = BitConverter.GetBytes(Width);
				buffer2 = BitConverter.GetBytes(Height);
				stream.Write(buffer2, 0, buffer2.Length);
				stream.Write(buffer3, 0, buffer3.Length);
				buffer = this.Pixels;
				stream.Write(buffer, 0, buffer.Length);
			}
			catch (Exception)
			{
				res = false;
			}
			finally
			{
				if (null != stream)
				{
					stream.Dispose();
				}
			}

			return res;
		}
	}
}
