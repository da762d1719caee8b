/*
 * Stores a width-by-height grid of booleans packed row by row into a byte array, eight cells per
 * byte, with the first cell of each byte in its highest bit. The indexer forwards to GetBit and
 * SetBit, which both map a cell to its byte and mask in the same way.
 */
using System;
using System.Collections.Generic;

namespace Diff
{
	delegate int EnumerationDelegate(int x, int y);

	public class BitMatrix
	{
		protected byte[] _bytes;
		protected KeyValuePair<int, int> _size;

		public BitMatrix(KeyValuePair<int, int> sz)
			: this(sz.Key, sz.Value)
		{
		}

		public BitMatrix(int square)
			: this(square, square)
		{
		}

		public BitMatrix(int width, int height)
		{
			// The cell count is rounded up to whole bytes: 3 by 5 is 15 bits, padded to 16, giving
			// 2 bytes.
			int arraysize = width * height;
			if (arraysize % 8 > 0) //round to byte
				arraysize += (8 - (arraysize % 8));

			arraysize /= 8;

			_bytes = new byte[arraysize];
			for (int i = 0; i < arraysize; i++)
				_bytes[i] = 0x00;

			_size = new KeyValuePair<int, int>(width, height);
		}

		public bool this[int x, int y]
		{
			get
			{
				return GetBit(x, y);
			}
			set
			{
				SetBit(x, y, value);
			}
		}

		public int Width
		{
			get
			{
				return _size.Key;
			}
		}

		public int Height
		{
			get
			{
				return _size.Value;
			}
		}

		public bool GetBit(int x, int y)
		{
			if (x >= _size.Key)
				throw new ArgumentOutOfRangeException("x");
			if (y >= _size.Value)
				throw new ArgumentOutOfRangeException("y");

			int bitindex = 0;

			// Cells are numbered row by row. In a 3-wide grid, cell (2, 4) is bit 14, which is
			// byte 1 at bit index 6, so the mask below is 0x01 shifted by 1, which is 0x02.
			int index = y * _size.Key;
			index += x;
			bitindex = index % 8;
			index /= 8;

			byte mask = 0x01;
			mask <<= (8 - (bitindex + 1));

			return (_bytes[index] & mask) == mask;
		}

		public void SetBit(int x, int y, bool value)
		{
			if (x >= _size.Key)
				throw new ArgumentOutOfRangeException("x");
			if (y >= _size.Value)
				throw new ArgumentOutOfRangeException("y");

			int bitindex = 0;

			int index = y * _size.Key;
			index += x;
			bitindex = index % 8;
			index /= 8;

			byte mask = 0x01;
			mask <<= (8 - (bitindex + 1));

			if (value)
				_bytes[index] |= mask;
			else
				if ((_bytes[index] & mask) == mask)
					_bytes[index] ^= mask;
		}

		public void Clear()
		{
			Clear(false);
		}

		public void Clear(bool Value)
		{
			for (int i = 0; i < _bytes.Length; i++)
				_bytes[i] = (Value ? (byte)0xFF : (byte)0x00);
		}
	}
}
