// Stand-in for the host's Java bindings (Mono.Android's Java.*): only what the app calls.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
	public interface ICharSequence : IEnumerable<char> { int Length(); char CharAt(int index); }
	public interface IRunnable { void Run(); }
	public interface ICloneable { }
	public interface IComparable { }

	public partial class Object : IDisposable, Android.Runtime.IJavaObject
	{
		public Object() { }
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public IntPtr Handle => IntPtr.Zero;
		public virtual void Dispose() { }
		protected virtual void Dispose(bool disposing) { }
		public Java.Lang.Class Class => new Java.Lang.Class(GetType());
		public static implicit operator Object(string value) => value == null ? null : new String(value);
		public static implicit operator Object(int value) => new Integer(value);
		public static implicit operator Object(bool value) => new Boolean(value);
		public static implicit operator Object(long value) => new Long(value);
		public static implicit operator Object(double value) => new Double(value);
		public static explicit operator string(Object value) => value?.ToString();
		public static explicit operator int(Object value) => value is Integer i ? i.Value : Convert.ToInt32(value?.ToString());
		public static explicit operator bool(Object value) => value is Boolean b ? b.Value : Convert.ToBoolean(value?.ToString());
		public virtual string Name() => GetType().Name;
	}

	public partial class Class : Object { public Type Type; public Class(Type t) { Type = t; } public string Name => Type.FullName; public string SimpleName => Type.Name; }

	public sealed partial class String : Object, ICharSequence
	{
		readonly string mValue;
		public String(string value) { mValue = value ?? ""; }
		public int Length() => mValue.Length;
		public char CharAt(int index) => mValue[index];
		public IEnumerator<char> GetEnumerator() => mValue.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => mValue.GetEnumerator();
		public override string ToString() => mValue;
		public override bool Equals(object obj) => obj?.ToString() == mValue;
		public override int GetHashCode() => mValue.GetHashCode();
	}

	public sealed partial class Integer : Object { public int Value; public Integer(int v) { Value = v; } public int IntValue() => Value; public override string ToString() => Value.ToString(); public static int ParseInt(string s) => int.Parse(s); }
	public sealed partial class Long : Object { public long Value; public Long(long v) { Value = v; } public long LongValue() => Value; public override string ToString() => Value.ToString(); }
	public sealed partial class Double : Object { public double Value; public Double(double v) { Value = v; } public override string ToString() => Value.ToString(); }
	public sealed partial class Boolean : Object
	{
		public bool Value; public Boolean(bool v) { Value = v; }
		public static readonly Boolean True = new Boolean(true);
		public static readonly Boolean False = new Boolean(false);
		public bool BooleanValue() => Value;
		public override string ToString() => Value ? "true" : "false";
	}

	public partial class Runnable : Object, IRunnable
	{
		readonly Action mAction;
		public Runnable(Action action) { mAction = action; }
		public virtual void Run() => mAction?.Invoke();
	}

	public partial class Throwable : System.Exception { public Throwable() { } public Throwable(string message) : base(message) { } }
	public partial class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } }
	public partial class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string message) : base(message) { } }
	public partial class IllegalStateException : RuntimeException { }
	public partial class IllegalArgumentException : RuntimeException { }
	public partial class NullPointerException : RuntimeException { }
	public partial class InterruptedException : Exception { }

	public partial class Thread : Object
	{
		readonly Action mAction;
		public Thread(Action action) { mAction = action; }
		public Thread(IRunnable runnable) { mAction = runnable.Run; }
		/// <summary>
		/// This thread is a background thread that never keeps the process alive, unlike Java,
		/// whose threads started from the main thread are not daemons by default.
		/// </summary>
		public void Start() { var t = new System.Threading.Thread(() => mAction()) { IsBackground = true }; t.Start(); }
		public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
	}

	public static partial class JavaSystem { public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
}

namespace Java.Util
{
	public partial class Locale : Java.Lang.Object
	{
		public string Language; public string Country;
		public Locale(string language, string country = "") { Language = language; Country = country; }
		/// <summary>
		/// Always ko_KR here, unlike Java, where the default follows the device's locale.
		/// </summary>
		public static Locale Default => new Locale("ko", "KR");
		public static Locale Korea => new Locale("ko", "KR");
		public static Locale Korean => new Locale("ko");
		public static Locale English => new Locale("en");
		public override string ToString() => Country == "" ? Language : Language + "_" + Country;
	}
	public partial class IllegalFormatException : Java.Lang.RuntimeException { }
	public partial class Date : Java.Lang.Object { public long Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
}

namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		public string Path;
		public File(string path) { Path = path; }
		public File(File dir, string name) { Path = System.IO.Path.Combine(dir.Path, name); }
		public File(string dir, string name) { Path = System.IO.Path.Combine(dir, name); }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);
		public string Name => System.IO.Path.GetFileName(Path);
		public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
		/// <summary>
		/// Always true here, while Java returns false when the directory already existed or could
		/// not be made.
		/// </summary>
		public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
		/// <summary>
		/// Unlike Java's mkdir, which fails without its parent, this creates missing parents.
		/// </summary>
		public bool Mkdir() => Mkdirs();
		/// <summary>
		/// Always true and leaves directories in place, while Java deletes an empty directory and
		/// returns false when nothing was deleted.
		/// </summary>
		public bool Delete() { if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path); return true; }
		/// <summary>
		/// Empties an existing file and returns true, while Java leaves the file alone and returns
		/// false.
		/// </summary>
		public bool CreateNewFile() { System.IO.File.WriteAllText(Path, ""); return true; }
		public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
		public override string ToString() => Path;
	}
	public partial class IOException : Java.Lang.Exception { }
	public partial class Writer : Java.Lang.Object, IDisposable
	{
		protected System.IO.StreamWriter mWriter;
		public void Write(string s) => mWriter.Write(s);
		public void Append(string s) => mWriter.Write(s);
		public void Flush() => mWriter.Flush();
		public void Close() => mWriter.Dispose();
		public override void Dispose() => mWriter?.Dispose();
	}
	public partial class FileWriter : Writer
	{
		public FileWriter(File file, bool append = false) { mWriter = new System.IO.StreamWriter(file.Path, append); }
		public FileWriter(string path, bool append = false) { mWriter = new System.IO.StreamWriter(path, append); }
	}
	public partial class BufferedWriter : Writer { public BufferedWriter(Writer w) { mWriter = GetWriter(w); } static System.IO.StreamWriter GetWriter(Writer w) => (System.IO.StreamWriter)typeof(Writer).GetField("mWriter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(w); public void NewLine() => mWriter.WriteLine(); }
}

namespace Java.Net
{
	public partial class URL : Java.Lang.Object { public string Spec; public URL(string spec) { Spec = spec; } public override string ToString() => Spec; }
}

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable { IntPtr Handle { get; } }
	public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public partial class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } public RegisterAttribute(string name, string signature, string connector) { } public bool DoNotGenerateAcw { get; set; } }
	[AttributeUsage(AttributeTargets.All)]
	public partial class PreserveAttribute : Attribute { public bool AllMembers { get; set; } public bool Conditional { get; set; } }
	public static partial class Extensions
	{
		/// <summary>
		/// A failed cast gives null here, unlike Mono.Android, whose JavaCast throws.
		/// </summary>
		public static T JavaCast<T>(this IJavaObject instance) where T : class => instance as T;
	}
	public partial class JavaList<T> : List<T> { }
	public partial class JavaList : Java.Lang.Object { }
	public partial class JavaDictionary<K, V> : Dictionary<K, V> { }
}
