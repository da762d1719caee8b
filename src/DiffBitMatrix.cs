/*
 * Keeps a window of match bits comparing a stretch of source items (x) with a stretch of
 * destination items (y), read lazily from two ComparableStreamReaders. Slide moves the window to
 * start at a given point, keeping items already read, reading only new ones, then recomputing
 * every bit. The indexer and GetDiagonal call Slide themselves when a coordinate passes the
 * window's upper edge, so callers use absolute positions. Source and Destination must be set
 * before Start loads the first window.
 */
using System;
using System.Collections.Generic;

namespace Diff
{
	public class DiffBitMatrix : BitMatrix
	{
		protected ComparableStreamReader _source;
		protected ComparableStreamReader _destination;
		protected IComparable[] _bufSource;
		protected IComparable[] _bufDestination;

		protected int _windowStartX;
		protected int _windowStartY;
		protected int _windowMaxX;
		protected int _windowMaxY;

		/// <summary>
		/// Total item counts. They stay int.MaxValue until a reader returns null, so loops bounded
		/// by them keep running while input remains.
		/// </summary>
		protected int _maxX;
		protected int _maxY;

		protected bool _foundEndX;
		protected bool _foundEndY = false;

		public DiffBitMatrix(int square)
			: this(square, square)
		{
		}

		public DiffBitMatrix(int width, int height)
			: base(width, height)
		{
			_bufSource = new IComparable[width];
			_bufDestination = new IComparable[height];
			_windowMaxX = _windowMaxY = _windowStartX = _windowStartY = 0;
			_maxY = _maxX = int.MaxValue;
		}

		public DiffBitMatrix(KeyValuePair<int, int> size)
			: this(size.Key, size.Value)
		{ }

		/// <summary>
		/// An x or y at or past the window end first moves the window to start at (x, y), so even a
		/// read can pull input and rebuild every bit.
		/// </summary>
		public bool this[int x, int y]
		{
			get
			{
				if (x >= _windowMaxX || y >= _windowMaxY)
					Slide(x, y);

				x -= _windowStartX;
				y -= _windowStartY;

				return GetBit(x, y);
			}
			set
			{
				if (x >= _windowMaxX || y >= _windowMaxY)
					Slide(x, y);

				x -= _windowStartX;
				y -= _windowStartY;

				SetBit(x, y, value);
			}
		}

		public int MaxX
		{
			get
			{
				return _maxX;
			}
		}

		public int MaxY
		{
			get
			{
				return _maxY;
			}
		}

		public int WindowMaxX
		{
			get
			{
				return _windowMaxX;
			}
		}

		public int WindowMaxY
		{
			get
			{
				return _windowMaxY;
			}
		}

		public ComparableStreamReader Source
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}

		public ComparableStreamReader Destination
		{
			get
			{
				return _destination;
			}
			set
			{
				_destination = value;
			}
		}

		public IComparable SourceValue(int X)
		{
			if (X < _windowStartX || X > _windowMaxX)
				throw new ArgumentOutOfRangeException("X");
			return _bufSource[X - _windowStartX];
		}

		public IComparable DestinationValue(int Y)
		{
			if (Y < _windowStartY || Y > _windowMaxY)
				throw new ArgumentOutOfRangeException("Y");
			return _bufDestination[Y - _windowStartY];
		}

		public void Start()
		{
			Slide(0, 0);
		}

		/// <summary>
		/// Example with width 4: with window 0..4, Slide(2,2) copies items 2 and 3 into slots 0 and
		/// 1, reads two new items into slots 2 and 3, and the window becomes 2..6.
		/// </summary>
		public void Slide(int X, int Y)
		{
			// Once both readers have hit their end nothing more can be read, so the window and its
			// bits are left as they are.
			if (_foundEndX && _foundEndY)
				return;

			int start;

			IComparable[] newBufSource = new IComparable[_size.Key];
			IComparable[] newBufDestination = new IComparable[_size.Value];

			for (start = X; start < _windowMaxX; start++)
				newBufSource[start - X] = _bufSource[start - _windowStartX];

			for (start = Y; start < _windowMaxY; start++)
				newBufDestination[start - Y] = _bufDestination[start - _windowStartY];

			_windowStartX = X;
			_windowStartY = Y;

			IComparable cur;
			if (!_foundEndX)
			{
				// Reading resumes just after the kept items; a null from GetNext fixes both the
				// window end and the total count at that position.
				for (start = _windowMaxX - X; start < _size.Key; start++)
				{
					newBufSource[start] = cur = _source.GetNext();
					if (cur == null)
					{
						_windowMaxX = start + _windowStartX;
						_maxX = start + _windowStartX;
						_foundEndX = true;
						break;
					}
				}
			}

			if (!_foundEndX)
				_windowMaxX = _windowStartX + _size.Key;

			if (!_foundEndY)
			{
				for (start = _windowMaxY - Y; start < _size.Value; start++)
				{
					newBufDestination[start] = cur = _destination.GetNext();
					if (cur == null)
					{
						_windowMaxY = start + _windowStartY;
						_maxY = start + _windowStartY;
						_foundEndY = true;
						break;
					}
				}
			}

			if (!_foundEndY)
				_windowMaxY = _windowStartY + _size.Value;

			Clear();

			// Bits are rebuilt from the new buffers; a cell is set when CompareTo returns 0.
			for (start = 0; start < _windowMaxX - _windowStartX; start++)
				for (int start2 = 0; start2 < _windowMaxY - _windowStartY; start2++)
				{
					int result = newBufSource[start].CompareTo(newBufDestination[start2]);
					if (result == 0)
						SetBit(start, start2, true);
					else
						SetBit(start, start2, false);
				}

			_bufSource = newBufSource;
			_bufDestination = newBufDestination;
		}

		public KeyValuePair<int, int> GetDiagonal(KeyValuePair<int, int> pt)
		{
			return GetDiagonal(pt.Key, pt.Value);
		}

		/// <summary>
		/// Scans row y rightwards, then column x downwards, for the matching cell that starts the
		/// longest diagonal run of matches, returning its position or (-1, -1) when nothing in the
		/// window matches.
		/// </summary>
		public KeyValuePair<int, int> GetDiagonal(int x, int y)
		{
			KeyValuePair<int, int> longestPair = new KeyValuePair<int, int>(-1, -1);
			int length = 0;

			if (x >= _windowMaxX)
				Slide(x, y);

			for (int i = x; i < _windowMaxX; i++)
			{
				if (this[i, y])
				{
					int locX = i, locY = y;

					int diagLength = 0;

					// The run stops at the window edge, since reading past it would make the
					// indexer slide the window mid-scan.
					while (this[locX++, locY++])
					{
						diagLength++;
						if (locX >= _windowMaxX || locY >= _windowMaxY)
							break;
					}

					if (diagLength > length && diagLength > 0)
					{
						longestPair = new KeyValuePair<int, int>(i, y);
						length = diagLength;
					}
				}
			}

			if (y >= _windowMaxY)
				Slide(x, y);

			for (int i = y; i < _windowMaxY; i++)
			{
				if (this[x, i])
				{
					int locX = x, locY = i;

					int diagLength = 0;

					while (this[locX++, locY++])
					{
						diagLength++;
						if (locX >= _windowMaxX || locY >= _windowMaxY)
							break;
					}

					// An equal-length column run wins only if it starts closer to (x, y): a row
					// run at x+3 loses to a column run at y+1, since 1 < 3.
					if (diagLength <= length || diagLength <= 0)
					{
						if (diagLength == length && diagLength > 0) //tie logic
						{
							if (!(longestPair.Key <= -1 || (i - y) < (longestPair.Key - x)))
								continue;
						}
						else continue;
					}

					longestPair = new KeyValuePair<int, int>(x, i);
					length = diagLength;
				}
			}

			return longestPair;
		}
	}
}
