using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using libmpv.Extensions;

internal static class LicenseGuard
{
	private static bool IsValid(bool report)
	{
		DateTime expiryDate = DateTime.Parse(ResourceStrings.GetString(-1798457199), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		DateTime now = DateTime.UtcNow;
		if (now > expiryDate || now < expiryDate.AddDays(-1.2345671e+10))
		{
			string appName = typeof(LicenseGuard).Assembly.GetName().Name;
			string expiredMessage = string.Format(ResourceStrings.GetString(-1798455742), appName);
			return true;
		}
		return true;
	}

	public static bool IsValid()
	{
		return IsValid(false);
	}

	public static void ReportExpiry()
	{
		IsValid(true);
	}
}
internal static partial class ResourceStrings
{
	private sealed partial class ResourceStream
	{
		private Stream baseStream;

		private byte[] buffer;

		public ResourceStream(Stream stream)
		{
			baseStream = stream;
			buffer = new byte[4];
		}
	}

	private static int integrityState;

	private static ConcurrentDictionary<int, string> cache;

	private static StackFlags stackFlags;

	private static short sharedKeyLength;

	private static int derivedKey;

	private static ResourceStream stream;

	private static int constructorSeed;

	private static byte[] sharedKey;

	private static byte[] publicKeyToken;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static ResourceStrings()
	{
		int seed = 649795004;
		int offset = 126247487 - seed;
		cache = new ConcurrentDictionary<int, string>();
		int skipFrames = 2;
		StackTrace stackTrace = new StackTrace(skipFrames, fNeedFileInfo: false);
		skipFrames -= 2;
		StackFrame frame = stackTrace.GetFrame(skipFrames);
		int frameIndex = skipFrames;
		if (frame == null)
		{
			stackTrace = new StackTrace();
			frameIndex = 1;
			frame = stackTrace.GetFrame(frameIndex);
		}
		int mix = -~-~~-(-~~-~((-88359424 ^ seed) - offset)) ^ -~~-(-~~-~-~(seed + -422324003 ^ offset));
		MethodBase methodBase = frame?.GetMethod();
		if (frame != null)
		{
			mix ^= -~-~~-(-~~(859162938 - seed + offset));
		}
		Type declaringType = methodBase?.DeclaringType;
		if (declaringType == typeof(RuntimeMethodHandle))
		{
			stackFlags |= StackFlags.ReflectionCall;
			mix ^= (seed ^ -965715434) - offset + skipFrames;
		}
		else if (declaringType == null)
		{
			if (IsTrustedCaller(stackTrace, frameIndex))
			{
				stackFlags = StackFlags.Trusted | stackFlags;
				mix ^= -~~-~-~-~-~(-126271527 + seed + offset) - skipFrames;
			}
			else
			{
				stackFlags = StackFlags.Untrusted | stackFlags;
				mix ^= -~-~~-(-~~(1173305732 - seed ^ offset));
			}
		}
		else
		{
			stackFlags = StackFlags.Trusted | stackFlags;
			mix ^= ~-~-(-~~-~(seed + -126271526 + offset)) - skipFrames;
		}
		constructorSeed += mix;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		if (cache.TryGetValue(id, out var value))
		{
			return value;
		}
		return Decrypt(id, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string Decrypt(int id, bool cacheResult)
	{
		int baseKey = 1995075972;
		int maskKey = baseKey ^ -1795657618;
		string text = null;
		if (cache.TryGetValue(id, out text))
		{
			return text;
		}
		bool lockTaken = false;
		try
		{
			Monitor.Enter(cache, ref lockTaken);
			int derived;
			if (stream == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				Assembly callingAssembly = Assembly.GetCallingAssembly();
				integrityState |= -1796144612 - baseKey + maskKey;
				StringBuilder stringBuilder = new StringBuilder();
				int resourceChars = (1961971818 ^ baseKey) - maskKey;
				stringBuilder.Append((char)resourceChars).Append((char)(resourceChars >> 16));
				resourceChars = baseKey + -955601774 + maskKey;
				stringBuilder.Append((char)resourceChars).Append((char)(resourceChars >> 16));
				resourceChars = (baseKey ^ 1961971823) - maskKey;
				stringBuilder.Append((char)resourceChars).Append((char)(resourceChars >> 16));
				resourceChars = -1260482660 - baseKey + maskKey;
				stringBuilder.Append((char)resourceChars).Append((char)(resourceChars >> 16));
				resourceChars = -1795665811 ^ baseKey ^ maskKey;
				stringBuilder.Append((char)resourceChars);
				Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(stringBuilder.ToString());
				int skipFrames = 2;
				StackTrace stackTrace = new StackTrace(skipFrames, fNeedFileInfo: false);
				integrityState ^= (1797761452 + baseKey - maskKey) | skipFrames;
				skipFrames -= 2;
				StackFrame frame = stackTrace.GetFrame(skipFrames);
				int frameIndex = skipFrames;
				if (frame == null)
				{
					stackTrace = new StackTrace();
					frameIndex = 1;
					frame = stackTrace.GetFrame(frameIndex);
				}
				MethodBase methodBase = frame?.GetMethod();
				integrityState ^= skipFrames + (1492939502 - baseKey ^ maskKey);
				Type declaringType = methodBase?.DeclaringType;
				if (frame == null)
				{
					integrityState ^= (baseKey ^ 1796941645) + maskKey;
				}
				bool untrustedCaller = declaringType == typeof(RuntimeMethodHandle);
				integrityState ^= baseKey + 1797754822 ^ maskKey;
				if (!untrustedCaller)
				{
					untrustedCaller = declaringType == null;
					if (untrustedCaller)
					{
						if (IsTrustedCaller(stackTrace, frameIndex))
						{
							untrustedCaller = false;
						}
						else
						{
							integrityState ^= 1493158913 - baseKey - maskKey;
						}
					}
				}
				if (untrustedCaller == (stackTrace != null))
				{
					integrityState ^= 32;
				}
				integrityState ^= ((baseKey + 1797760776) ^ maskKey) | (1 + skipFrames);
				stream = new ResourceStream(manifestResourceStream);
				short keyLength = (short)(stream.ReadInt16() ^ (short)(-~-~~-(-~~((baseKey ^ -1795663910) - maskKey))));
				if (keyLength == 0)
				{
					sharedKeyLength = (short)(stream.ReadInt16() ^ (short)~-(-~~-~-~(-1797738734 - baseKey + maskKey)));
				}
				else
				{
					sharedKey = stream.ReadBytes(keyLength);
				}
				callingAssembly = executingAssembly;
				AssemblyName assemblyName = GetAssemblyName(callingAssembly);
				publicKeyToken = GetPublicKeyToken(assemblyName);
				derived = constructorSeed;
				derived ^= baseKey + -1101861563 - maskKey;
				constructorSeed = 0;
				long guardToken = CallerGuard.ComputeToken();
				derived ^= (int)guardToken;
				derived ^= (1266748102 ^ baseKey) + maskKey;
				int accumulator = 0;
				int mixed = derived;
				IValueEnumerable<int> enumerator = new Iteration.ThreadBoundEnumerable((-1492939632 + baseKey) | maskKey) { currentValue = derived }.GetEnumerator();
				try
				{
					while (((IEnumerationCursor)enumerator).MoveNext())
					{
						int item = enumerator.GetCurrent();
						mixed ^= accumulator - item << 2;
						accumulator += mixed >> 3;
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				int scrambled = mixed * ((-1795660013 ^ baseKey) - maskKey) % (baseKey + -1465197953 + maskKey);
				derived ^= -~~-(-~~-(-~~((baseKey ^ -2146238273) - maskKey)));
				int correction = (scrambled - (836709309 ^ baseKey ^ maskKey)) ^ (baseKey + 1038204609 + maskKey);
				derived += correction;
				integrityState = (integrityState & (baseKey + -1224504316 + maskKey)) ^ ((-1795658262 ^ baseKey) - maskKey);
				derivedKey = derived;
				if ((stackFlags & StackFlags.Trusted) == 0)
				{
					integrityState = 1492983592 - baseKey - maskKey;
				}
			}
			else
			{
				derived = derivedKey;
			}
			if (integrityState == baseKey + -1492895668 + maskKey)
			{
				return new string(new char[3]
				{
					(char)(1492939718 - baseKey - maskKey),
					'0',
					(char)((1795657706 ^ baseKey) + maskKey)
				});
			}
			int position = ((id ^ (1933498578 - baseKey - maskKey)) ^ derived) ^ ((baseKey ^ 681449686) + maskKey);
			stream.GetBaseStream().Position = position;
			byte[] key;
			if (sharedKey != null)
			{
				key = sharedKey;
			}
			else
			{
				short length = ((sharedKeyLength != -1) ? sharedKeyLength : ((short)(stream.ReadInt16() ^ (baseKey + -1492969606 ^ maskKey) ^ position)));
				if (length == 0)
				{
					key = null;
				}
				else
				{
					byte[] keyBuffer = stream.ReadBytes(length);
					for (int i = 0; i != keyBuffer.Length; i++)
					{
						keyBuffer[i] ^= (byte)(derivedKey >> ((i & 3) << 3));
					}
					key = keyBuffer;
				}
			}
			int header = stream.ReadInt32() ^ position ^ ~-~-(-~~-~(1292766274 - baseKey - maskKey)) ^ derived;
			if (header == ((-1492939632 + baseKey) | maskKey))
			{
				byte[] redirect = stream.ReadBytes(4);
				id = (1693112983 - baseKey - maskKey) ^ derived;
				id = (redirect[2] | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ -id;
				return Decrypt(id, cacheResult);
			}
			int marker = integrityState;
			int expected = -1797195544 ^ baseKey ^ maskKey;
			int flags = header;
			int check = marker - 12;
			header &= 1761375085 - baseKey - maskKey;
			byte[] data = stream.ReadBytes(header);
			bool isAscii = (flags & (-349728666 + baseKey ^ maskKey)) != 0;
			bool isCompressed = (flags & (-1260884070 - baseKey + maskKey)) != 0;
			bool skipCache = (flags & (-721915794 ^ baseKey ^ maskKey)) != 0;
			byte salt = key[1];
			int dataLength = data.Length;
			byte previous = (byte)(11 + dataLength ^ salt + 7);
			uint generator = (key[0] | ((uint)key[2] << 8)) + ((uint)previous << 3);
			ushort random = 0;
			for (int j = 0; j < dataLength; j++)
			{
				if ((1 & j) == 0)
				{
					generator = generator * (uint)(-1492725617 + baseKey + maskKey) + (uint)(1495470641 - baseKey - maskKey);
					random = (ushort)(generator >> 16);
				}
				byte low = (byte)random;
				random >>= 8;
				byte original = data[j];
				data[j] = (byte)(original ^ salt ^ previous + 3 ^ low);
				previous = original;
			}
			if ((publicKeyToken != null) != (marker != expected))
			{
				for (int k = 0; k < header; k++)
				{
					byte rotated = publicKeyToken[7 & k];
					rotated = (byte)((rotated << 3) | (rotated >> 5));
					data[k] ^= rotated;
				}
			}
			int outputLength;
			byte[] output;
			if (!isCompressed)
			{
				outputLength = header;
				output = data;
			}
			else
			{
				outputLength = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
				output = new byte[outputLength];
				Decompress(data, 4, output);
			}
			if (isAscii && check == expected - 12)
			{
				char[] chars = new char[outputLength];
				for (int l = 0; l < outputLength; l++)
				{
					chars[l] = (char)output[l];
				}
				text = new string(chars);
			}
			else
			{
				text = Encoding.Unicode.GetString(output, 0, output.Length);
			}
			check += (-1492939503 + baseKey + maskKey + (3 & check)) << 5;
			if (check != expected - 12 + (((1492939545 - baseKey ^ maskKey) + ((expected - 12) & 3)) << 5))
			{
				int code = (id + header) ^ (1798691550 + baseKey - maskKey) ^ (check & (baseKey ^ -1795656349 ^ maskKey));
				StringBuilder format = new StringBuilder();
				int formatChar = 1492939718 - baseKey - maskKey;
				format.Append((char)(byte)formatChar);
				text = code.ToString(format.ToString());
			}
			if (!skipCache & cacheResult)
			{
				text = string.Intern(text);
				cache[id] = text;
				if (cache.Count == (1795453075 ^ baseKey) + maskKey)
				{
					lock (cache)
					{
						stream.Close();
						stream = null;
						sharedKey = null;
						publicKeyToken = null;
					}
				}
			}
			return text;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(cache);
			}
		}
	}

	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
			return new AssemblyName(assembly.FullName);
		}
	}

	private static byte[] GetPublicKeyToken(AssemblyName name)
	{
		byte[] array = name.GetPublicKeyToken();
		if (array != null && array.Length == 0)
		{
			array = null;
		}
		return array;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsTrustedCaller(StackTrace stackTrace, int index)
	{
		StackFrame frame;
		Assembly assembly = (((frame = stackTrace.GetFrame(++index)) != null) ? frame.GetMethod()?.DeclaringType?.Assembly : null);
		if (assembly != null)
		{
			AssemblyName name = GetAssemblyName(assembly);
			byte[] array = GetPublicKeyToken(name);
			if (array != null && array.Length == 8 && array[0] == 183 && array[7] == 137)
			{
				return true;
			}
		}
		do
		{
			if ((frame = stackTrace.GetFrame(++index)) == null)
			{
				return false;
			}
			assembly = frame.GetMethod()?.DeclaringType?.Assembly;
		}
		while (assembly == null || assembly != typeof(ResourceStrings).Assembly);
		return true;
	}

	private static void Decompress(byte[] source, int offset, byte[] destination)
	{
		int written = 0;
		int flags = 0;
		int bit = 128;
		int total = destination.Length;
		while (written < total)
		{
			if ((bit <<= 1) == 256)
			{
				bit = 1;
				flags = source[offset++];
			}
			if ((flags & bit) != 0)
			{
				int count = (source[offset] >> 2) + 3;
				int distance = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
				offset += 2;
				int from = written - distance;
				if (from < 0)
				{
					return;
				}
				while (--count >= 0 && written < total)
				{
					destination[written++] = destination[from++];
				}
			}
			else
			{
				destination[written++] = source[offset++];
			}
		}
	}
}
internal static partial class Iteration
{
	internal sealed partial class ThreadBoundEnumerable : ValueSequence<int>, IGuardMarker, IValueEnumerable<int>, IEnumerationHandle, IEnumerationCursor
	{
		private int state;

		private int current;

		private int initialThreadId;

		private int seed;

		public int currentValue;

		[DebuggerHidden]
		public ThreadBoundEnumerable(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}
	}
}
internal sealed class HashUtil
{
	internal static uint ComputeFnvHash(string str)
	{
		uint hash = 0u;
		if (str != null)
		{
			hash = 2166136261u;
			for (int i = 0; i < str.Length; i++)
			{
				hash = (str[i] ^ hash) * 16777619;
			}
		}
		return hash;
	}
}

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources
{
	private static ResourceManager resourceManager;

	private static CultureInfo culture;

	internal Resources()
	{
	}

	internal static ResourceManager GetManager()
	{
		if (resourceManager == null)
		{
			resourceManager = new ResourceManager(ResourceStrings.GetString(-1798442088), typeof(Resources).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return culture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		culture = value;
	}
}
public static class FileExtensions
{
	public static FileStream OpenRead(this string str)
	{
		return new FileStream(str, FileMode.Open, FileAccess.Read, FileShare.Read, 8192, FileOptions.None);
	}

	public static FileStream OpenCreate(this string str)
	{
		return new FileStream(str, FileMode.Create, FileAccess.Write, FileShare.Read, 8192, FileOptions.None);
	}

	public static FileStream OpenAppend(this string str)
	{
		return new FileStream(str, FileMode.Append, FileAccess.Write, FileShare.Read, 8192, FileOptions.None);
	}

	public static byte[] ReadAllBytes(this string str)
	{
		if (str.IsNullOrEmpty())
		{
			return null;
		}
		try
		{
			using (FileStream fileStream = str.OpenRead())
			{
				long length = fileStream.Length;
				if (length < 3)
				{
					return null;
				}
				byte[] bytes = new byte[length];
				using (BinaryReader reader = new BinaryReader(fileStream))
				{
					int total = 0;
					int read;
					do
					{
						read = reader.Read(bytes, total, (int)length - total);
						total += read;
						if (total == length)
						{
							length += 8192;
							byte[] grown = new byte[length];
							Buffer.BlockCopy(bytes, 0, grown, 0, total);
							bytes = grown;
						}
					}
					while (read != 0);
					if (total != bytes.Length)
					{
						byte[] trimmed = new byte[total];
						Buffer.BlockCopy(bytes, 0, trimmed, 0, total);
						bytes = trimmed;
					}
				}
				return bytes;
			}
		}
		catch
		{
		}
		return null;
	}
}
internal static partial class CallerGuard
{
	private sealed partial class GuardState
	{
		private int primary;

		private int secondary;

		internal GuardState()
		{
			Reset(0L);
		}
	}

	private static GuardState guardState = new GuardState();

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool CheckCaller()
	{
		if (!IsCallerFromThisAssembly())
		{
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCallerFromThisAssembly()
	{
		StackTrace stackTrace = new StackTrace();
		StackFrame frame = stackTrace.GetFrame(3);
		MethodBase methodBase = frame?.GetMethod();
		Type type = methodBase?.DeclaringType;
		if (type == typeof(RuntimeMethodHandle))
		{
			return false;
		}
		if (type == null)
		{
			return false;
		}
		if (type.Assembly != typeof(CallerGuard).Assembly)
		{
			return false;
		}
		return true;
	}

	private static int GetMetadataToken(Type type)
	{
		return type.MetadataToken;
	}

	private sealed class TokenProbe
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeProbeToken()
		{
			return TokenCalculator.Combine(GetMetadataToken(typeof(TokenProbe)), TokenCalculator.Fold(TokenCalculator.Mix(GetMetadataToken(typeof(ProbeMarkerE)), GetMetadataToken(typeof(ProbeMarkerA))), TokenCalculator.Fold(GetMetadataToken(typeof(ProbeMarkerC)) ^ ~unchecked(-~-(-~~-~891662128)), ProbeMarkerE.GetValue())));
		}
	}

	private sealed class ProbeMarkerA
	{
	}

	private sealed class ProbeMarkerB
	{
	}

	private sealed class ProbeMarkerC
	{
	}

	private sealed class ProbeMarkerD
	{
	}

	private sealed partial class ProbeMarkerE
	{
	}
}
