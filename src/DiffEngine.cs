/*
 * Turns the match matrix into an edit script by walking a source index _x and a destination index
 * _y together. Outside a run of matches it asks GetDiagonal for the best run starting on the
 * current row or column, emitting inserts and a delete for the items jumped over. Inside a run it
 * advances both indices until a mismatch, then emits a skip. When either input ends, leftover
 * source items become one delete and leftover destination items become inserts.
 */
using System;
using System.Collections.Generic;

namespace Diff
{
	public abstract class ComparableStreamReader
	{
		public abstract IComparable GetNext();
	}

	public enum DiffCommandType
	{
		Insert,
		Delete,
		Skip
	}

	public struct DiffCommand
	{
		private DiffCommandType _type;
		private object _value;
		private int _length;

		internal DiffCommand(DiffCommandType type, IComparable val, int length)
		{
			_length = length;
			_type = type;
			_value = val;
		}

		public object Value
		{
			get
			{
				return _value;
			}
		}

		public int Length
		{
			get
			{
				return _length;
			}
		}

		public DiffCommandType Type
		{
			get
			{
				return _type;
			}
		}

		/// <summary>
		/// Skip 3 gives "*3", Delete 2 gives "-2", and Insert of "u" gives "+u"; inserts carry the
		/// item rather than a length.
		/// </summary>
		public override string ToString()
		{
			switch (_type)
			{
				case DiffCommandType.Delete:
					return "-" + _length;
				case DiffCommandType.Insert:
					return "+" + _value;
				case DiffCommandType.Skip:
					return "*" + _length;
			}
			return "";
		}
	}

	public class DiffEngine
	{
		protected DiffBitMatrix _bm;
		protected int _windowSize;

		protected int _x;
		protected int _y;

		protected int _origX;
		protected int _origY;

		protected ComparableStreamReader _source;
		protected ComparableStreamReader _destination;

		protected EditScript _editScript;

		protected bool _inDiag;

		public DiffEngine()
		{
			_bm = null;
			_windowSize = 256;

			_y = _x = 0;
			_origY = _origX = 0;

			_source = null;
			_destination = null;

			_editScript = new EditScript();

			_inDiag = false;
		}

		public int WindowSize
		{
			get
			{
				return _windowSize;
			}
			set
			{
				_windowSize = value;
			}
		}

		public EditScript Script
		{
			get
			{
				return _editScript;
			}
		}

		/// <summary>
		/// Each call resets the walk state and builds a new matrix, so one engine can compare
		/// several pairs in turn. Comparing "cat" with "cut" yields *1, -1, +u, *1.
		/// </summary>
		public EditScript Compare(ComparableStreamReader source, ComparableStreamReader destination)
		{
			_y = _x = 0;
			_origY = _origX = 0;
			_editScript = new EditScript();
			_inDiag = false;

			_bm = new DiffBitMatrix(_windowSize);
			_bm.Source = source;
			_bm.Destination = destination;
			_bm.Start();

			int cnt = 0;
			DiffCommand com;

			// MaxX and MaxY stay int.MaxValue until the matrix reads an input's end, so the walk
			// runs until one side is actually exhausted.
			while (_x < _bm.MaxX && _y < _bm.MaxY)
			{
				if (_inDiag)
				{
					if (!_bm[_x, _y])
					{
						com = new DiffCommand(DiffCommandType.Skip, null, (_x - _origX));
						_editScript.Add(com);

						_origX = _x;
						_origY = _y;

						// Restarting the window at the mismatch gives the next GetDiagonal a full
						// window ahead.
						_bm.Slide(_x, _y);

                    _inDiag = false;
                }
                else
                {
                    ++_x;
                    ++_y;
                }
            }
            else
            {
                KeyValuePair<int, int> diag = _bm.GetDiagonal(_x, _y);

                if (diag.Key != -1)
                {
                    if (diag.Value != _y)
                    {
                        // Destination items before the diagonal's start are inserted one by one
                        // with their values; the skipped source items become a single counted
                        // delete.
                        for (; _y < diag.Value; ++_y)
                        {
                            com = new DiffCommand(DiffCommandType.Insert, _bm.DestinationValue(_y), -1);
                            _editScript.Add(com);
                        }
                    }

                    if (diag.Key != _x)
                    {
                        cnt = 0;

                        for (; _x < diag.Key; ++_x)
                            cnt++;

                        com = new DiffCommand(DiffCommandType.Delete, null, cnt);
                        _editScript.Add(com);
                    }

                    _origX = _x;
                    _origY = _y;

                    _bm.Slide(_x, _y);

                    _inDiag = true;
                }
                else
                {
                    // With no diagonal, the current pair becomes a substitution: a one-item
                    // delete, then inserting the destination item.
                    if (_x >= _bm.MaxX || _y >= _bm.MaxY)
                        continue;
                    com = new DiffCommand(DiffCommandType.Delete, null, 1);
                    _editScript.Add(com);

                    com = new DiffCommand(DiffCommandType.Insert, _bm.DestinationValue(_y), -1);
                    _editScript.Add(com);

                    ++_x; ++_y;
                }
            }
        }

        if (_inDiag)
        {
            com = new DiffCommand(DiffCommandType.Skip, null, (_x - _origX));
            _editScript.Add(com);
        }

        // Items left in the window are counted first, then the rest are drained from the reader,
        // all into one delete.
        if (_x < _bm.MaxX) //not end of source file
        {
            cnt = 0;

            for (; _x < _bm.WindowMaxX; ++_x)
                cnt++;

            while (source.GetNext() != null)
                cnt++;

            com = new DiffCommand(DiffCommandType.Delete, null, cnt);
            _editScript.Add(com);
        }

        if (_y < _bm.MaxY) //not end of destination file
        {
            for (; _y < _bm.WindowMaxY; ++_y)
            {
                com = new DiffCommand(DiffCommandType.Insert, _bm.DestinationValue(_y), -1);
                _editScript.Add(com);
            }

            IComparable next;
            while ((next = destination.GetNext()) != null)
            {
                com = new DiffCommand(DiffCommandType.Insert, next, -1);
                _editScript.Add(com);
            }
        }

        return _editScript;
    }
}
}
