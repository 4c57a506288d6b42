/*
 * Allocates sizeMB megabytes of unmanaged memory and writes one byte in every page, so that each
 * page is really committed. It reports the page count, byte count and block address through the
 * ref strings, then frees the block.
 */
using System;
using System.Runtime.InteropServices;

namespace OptiRAMFreeMemory
{
	/// <summary>
	/// Frees memory by taking it: a block of the given size is allocated, each of its pages written so that
	/// the system must hand it over (pushing other data out of RAM), then released.
	/// </summary>
	public class FreeMemoryClass
	{
		public void FreeMem(string sizeMB, ref string pages, ref string bytes, ref string address)
		{
			long size = long.Parse(sizeMB) * 1024 * 1024;
			int pageSize = Environment.SystemPageSize;
			IntPtr block = Marshal.AllocHGlobal(new IntPtr(size));
			try
			{
				long count = 0;
				// For "416": 436207616 bytes in 4096-byte pages gives 106496 writes.
				for (long offset = 0; offset < size; offset += pageSize)
				{
					Marshal.WriteByte(new IntPtr(block.ToInt64() + offset), 1);
					count++;
				}
				pages = count.ToString();
				bytes = size.ToString();
				address = "0x" + block.ToInt64().ToString("X");
			}
			finally
			{
				Marshal.FreeHGlobal(block);
			}
		}
	}
}
