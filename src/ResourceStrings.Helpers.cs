/*
 * Supplies small helpers: reads of 16- and 32-bit integers over a wrapped stream, a one-item
 * integer sequence that reuses itself on the thread that created it, and a token that is computed
 * only when CheckCaller passes. Both integer reads go through ReadBytes, which loops until the
 * requested count arrives or the stream ends. The bytes are then copied into the instance's buffer
 * before conversion.
 */
using System;
using System.IO;
using System.Threading;

[Flags]
internal enum StackFlags
{
	Trusted = 1,
	Untrusted = 2,
	ReflectionCall = 4
}

internal abstract class ValueSequence<T>
{
	public abstract IValueEnumerable<T> GetEnumerator();
}

internal interface IValueEnumerable<T>
{
	T GetCurrent();

	void Dispose();
}

internal interface IEnumerationCursor
{
	bool MoveNext();
}

internal interface IEnumerationHandle
{
}

internal interface IGuardMarker
{
}

internal static partial class ResourceStrings
{
	private sealed partial class ResourceStream
	{
		public short ReadInt16()
		{
			// BitConverter uses the machine's byte order, and buffer is an instance field that
			// both reads reuse.
			ReadBytes(2).CopyTo(buffer, 0);
			return BitConverter.ToInt16(buffer, 0);
		}

		public int ReadInt32()
		{
			ReadBytes(4).CopyTo(buffer, 0);
			return BitConverter.ToInt32(buffer, 0);
		}

		public byte[] ReadBytes(int count)
		{
			byte[] bytes = new byte[count];
			int read = 0;
			int n;
			// Stream.Read may return fewer bytes than asked, so it loops; if the stream ends early
			// the rest of the array stays zero, e.g. asking for 4 with 3 left gives 3 real bytes
			// and a trailing 0.
			while (read < count && (n = baseStream.Read(bytes, read, count - read)) > 0)
			{
				read += n;
			}
			return bytes;
		}

		public Stream GetBaseStream()
		{
			return baseStream;
		}

		public void Close()
		{
			baseStream.Close();
		}
	}
}

internal static partial class Iteration
{
	internal sealed partial class ThreadBoundEnumerable
	{
		public override IValueEnumerable<int> GetEnumerator()
		{
			ThreadBoundEnumerable result;
			// Reuses this instance only when state is -2 and the call comes from the creating
			// thread; any other call gets a fresh instance at state 0, and either way seed is set
			// from currentValue.
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				result = this;
			}
			else
			{
				result = new ThreadBoundEnumerable(0);
			}
			result.seed = currentValue;
			return result;
		}

		public bool MoveNext()
		{
			// Yields exactly one value: from state 0 it moves to -1 and exposes seed, after which
			// every call returns false.
			if (state != 0)
			{
				return false;
			}
			state = -1;
			current = seed;
			return true;
		}

		public int GetCurrent()
		{
			return current;
		}

		public void Dispose()
		{
		}
	}
}

internal static partial class CallerGuard
{
	private sealed partial class GuardState
	{
		internal void Reset(long value)
		{
			// Splits the 64-bit value: the low 32 bits go to primary and the high 32 to secondary,
			// e.g. 0x0000000500000003 gives primary 3 and secondary 5.
			primary = (int)value;
			secondary = (int)(value >> 32);
		}
	}

	private sealed partial class ProbeMarkerE
	{
		internal static int GetValue()
		{
			return GetMetadataToken(typeof(ProbeMarkerE));
		}
	}

	private static class TokenCalculator
	{
		internal static int Combine(int first, int second)
		{
			return first ^ second;
		}

		internal static int Fold(int first, int second)
		{
			return first + second;
		}

		internal static int Mix(int first, int second)
		{
			// Mix(2, 3) gives 2 * 31 + 3 = 65.
			return first * 31 + second;
		}
	}

	internal static long ComputeToken()
	{
		// Returns 0 without calling ComputeProbeToken when CheckCaller fails.
		return CheckCaller() ? TokenProbe.ComputeProbeToken() : 0L;
	}
}
