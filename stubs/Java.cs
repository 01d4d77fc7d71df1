// Stand-in for the Java types of Xamarin.Android that the app uses (Java.Lang, Java.Util, Java.Nio).
// Android cannot run here; these are plain .NET classes with just the members that are called.
using System;

namespace Java.Lang
{
    public class Object
    {
    }

    /// <summary>
    /// A box of an int. The sensor stand-in sets its value, as the SDK fills its out-parameters.
    /// </summary>
    public class Integer : Object
    {
        internal int Value;

        public Integer(int value)
        {
            Value = value;
        }

        public static Integer ValueOf(int value) => new Integer(value);

        public static int ParseInt(string s) => int.Parse(s);

        public static string ToString(int i) => i.ToString();

        public int IntValue() => Value;

        public override string ToString() => Value.ToString();
    }

    /// <summary>
    /// A box of a long, filled by the sensor stand-in like Integer.
    /// </summary>
    public class Long : Object
    {
        internal long Value;

        public Long(long value)
        {
            Value = value;
        }

        public static Long ValueOf(long value) => new Long(value);

        public long LongValue() => Value;

        public int IntValue() => (int)Value;

        public override string ToString() => Value.ToString();
    }

    public static class Thread
    {
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public class ClassCastException : Exception
    {
    }
}

namespace Java.Util
{
    public interface IObserver
    {
        void Update(Observable observable, Java.Lang.Object data);
    }

    public class Observable : Java.Lang.Object
    {
    }
}

namespace Java.Nio
{
    public class ByteBuffer
    {
        internal byte[] Array;
        internal int Offset;
        internal int Length;

        public static ByteBuffer Wrap(byte[] array) => Wrap(array, 0, array.Length);

        public static ByteBuffer Wrap(byte[] array, int offset, int length) =>
            new ByteBuffer { Array = array, Offset = offset, Length = length };
    }
}
