/*
 * Mirrors a block of simulator offset memory as bytes and converts those bytes to and from .NET
 * values. Each Offset registers with FSUIPCConnection when it is constructed. Received stores the
 * bytes read by a process and keeps the earlier ones, so ValueChanged and FsBitArray can report
 * what changed. SetValue encodes a value into the buffer and marks the offset for writing. Decode
 * and Encode handle the same list of types, with latitude and longitude held as 64-bit FSUIPC
 * units and bits packed lowest first.
 */
using System;
using System.Text;

namespace FSUIPC
{
    /// <summary>
    /// A block of the simulator's FSUIPC offset memory. It registers itself in a group; FSUIPCConnection.Process(group)
    /// reads it, or writes it when its action is Write.
    /// </summary>
    public class Offset
    {
        /// <summary>
        /// The current bytes; their length is the offset's length, and Encode keeps it.
        /// </summary>
        internal byte[] data;
        /// <summary>
        /// The bytes before the last read, null until the second read; FsBitArray uses them for
        /// Changed.
        /// </summary>
        internal byte[] previous;
        private bool hasBeenRead;

        public Offset(string GroupName, int Address, int Length)
        {
            this.GroupName = GroupName;
            this.Address = Address;
            // A negative length gives an empty offset.
            data = new byte[Math.Max(Length, 0)];
            // Registers with FSUIPCConnection as soon as it is built.
            FSUIPCConnection.Register(this);
        }

        public string GroupName { get; private set; }
        public int Address { get; private set; }
        public int DataLength => data.Length;

        /// <summary>True when the last Process read a value that differs from the one before (always true after the first read)</summary>
        public bool ValueChanged { get; internal set; }

        /// <summary>What the next Process does with this offset; it returns to Read afterwards</summary>
        public OffsetAction ActionAtNextProcess { get; set; }

        /// <summary>Called by Process with the bytes read from the simulator</summary>
        internal void Received(byte[] bytes)
        {
            // The first read always counts as a change, whatever its bytes.
            ValueChanged = !hasBeenRead || !AreEqual(data, bytes);
            // The incoming array itself is kept, not a copy of it.
            previous = hasBeenRead ? data : null;
            data = bytes;
            hasBeenRead = true;
        }

        private static bool AreEqual(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i]) return false;
            return true;
        }

        /// <summary>
        /// T must be one of the types Decode handles; any other type throws InvalidCastException.
        /// </summary>
        public T GetValue<T>() => (T)Decode(typeof(T));

        /// <summary>Stores a value in the offset's bytes and marks the offset for writing at the next Process</summary>
        public void SetValue(object Value)
        {
            Encode(Value);
            ActionAtNextProcess = OffsetAction.Write;
        }

        private byte[] Padded(int size)
        {
            // Zero-extends short data, so a 2-byte offset holding 34 12 read as int gives 0x1234 =
            // 4660 on a little-endian machine; longer data is read from its start.
            byte[] b = new byte[Math.Max(size, data.Length)];
            Array.Copy(data, b, data.Length);
            return b;
        }

        internal object Decode(Type t)
        {
            // The numbers go through BitConverter and so follow the machine's byte order.
            if (t == typeof(byte)) return Padded(1)[0];
            if (t == typeof(sbyte)) return (sbyte)Padded(1)[0];
            if (t == typeof(short)) return BitConverter.ToInt16(Padded(2), 0);
            if (t == typeof(ushort)) return BitConverter.ToUInt16(Padded(2), 0);
            if (t == typeof(int)) return BitConverter.ToInt32(Padded(4), 0);
            if (t == typeof(uint)) return BitConverter.ToUInt32(Padded(4), 0);
            if (t == typeof(long)) return BitConverter.ToInt64(Padded(8), 0);
            if (t == typeof(ulong)) return BitConverter.ToUInt64(Padded(8), 0);
            if (t == typeof(float)) return BitConverter.ToSingle(Padded(4), 0);
            if (t == typeof(double)) return BitConverter.ToDouble(Padded(8), 0);
            if (t == typeof(string))
            {
                // The text ends at the first zero byte, or at the end of the data, and is read as
                // UTF-8.
                int end = Array.IndexOf(data, (byte)0);
                return Encoding.UTF8.GetString(data, 0, end < 0 ? data.Length : end);
            }
            // Returns a copy, so changing the returned array does not change the offset.
            if (t == typeof(byte[])) return (byte[])data.Clone();
            // The 64-bit value is in FSUIPC units, which the FsLatitude and FsLongitude
            // constructors turn into degrees; longitude is also wrapped into -180 to 180.
            if (t == typeof(FsLatitude)) return new FsLatitude(BitConverter.ToInt64(Padded(8), 0));
            if (t == typeof(FsLongitude)) return new FsLongitude(BitConverter.ToInt64(Padded(8), 0));
            // Gets the earlier bytes too, so each bit knows whether it changed at the last read.
            if (t == typeof(FsBitArray)) return new FsBitArray(data, previous);
            throw new InvalidCastException("Offset values cannot be read as " + t.Name);
        }

        internal void Encode(object value)
        {
            byte[] bytes;
            switch (value)
            {
                // Null clears the whole offset to zeros.
                case null: bytes = new byte[0]; break;
                case byte v: bytes = new[] { v }; break;
                case sbyte v: bytes = new[] { (byte)v }; break;
                case short v: bytes = BitConverter.GetBytes(v); break;
                case ushort v: bytes = BitConverter.GetBytes(v); break;
                case int v: bytes = BitConverter.GetBytes(v); break;
                case uint v: bytes = BitConverter.GetBytes(v); break;
                case long v: bytes = BitConverter.GetBytes(v); break;
                case ulong v: bytes = BitConverter.GetBytes(v); break;
                case float v: bytes = BitConverter.GetBytes(v); break;
                case double v: bytes = BitConverter.GetBytes(v); break;
                case string v: bytes = Encoding.UTF8.GetBytes(v); break;
                // The caller's array is not stored; it is copied into a new buffer below.
                case byte[] v: bytes = v; break;
                case FsLatitude v: bytes = BitConverter.GetBytes(v.ToFSUnits()); break;
                case FsLongitude v: bytes = BitConverter.GetBytes(v.ToFSUnits()); break;
                case FsBitArray v: bytes = v.ToBytes(); break;
                default: throw new InvalidCastException("Offset values cannot be written from " + value.GetType().Name);
            }
            // The value is cut or zero-filled to the offset's length
            byte[] newData = new byte[data.Length];
            // For example, int 70000 into a 2-byte offset on a little-endian machine: the bytes 70
            // 11 01 00 become 70 11, so the offset then reads 4464.
            Array.Copy(bytes, newData, Math.Min(bytes.Length, newData.Length));
            data = newData;
        }
    }

    /// <summary>An offset whose value is read and written as T</summary>
    public class Offset<T> : Offset
    {
        /// <summary>
        /// Only fixed-size types have a default length; for any other type this throws before the
        /// base constructor runs, so nothing is registered.
        /// </summary>
        public Offset(string GroupName, int Address) : this(GroupName, Address, DefaultLength()) { }

        public Offset(string GroupName, int Address, int Length) : base(GroupName, Address, Length) { }

        private static int DefaultLength()
        {
            Type t = typeof(T);
            if (t == typeof(byte) || t == typeof(sbyte)) return 1;
            if (t == typeof(short) || t == typeof(ushort)) return 2;
            if (t == typeof(int) || t == typeof(uint) || t == typeof(float)) return 4;
            if (t == typeof(long) || t == typeof(ulong) || t == typeof(double) || t == typeof(FsLatitude) || t == typeof(FsLongitude)) return 8;
            throw new ArgumentException("A length is needed for an offset of type " + t.Name);
        }

        /// <summary>
        /// Setting marks the offset for writing, as SetValue does.
        /// </summary>
        public T Value
        {
            get { return GetValue<T>(); }
            set { SetValue(value); }
        }
    }

    /// <summary>The bits of an offset's bytes (bit 0 = lowest bit of the first byte), with which of them changed at the last read</summary>
    public class FsBitArray
    {
        private readonly bool[] bits;

        internal FsBitArray(byte[] data, byte[] previous)
        {
            // Eight bits per byte, so Count is a multiple of 8.
            bits = new bool[data.Length * 8];
            Changed = new bool[bits.Length];
            for (int i = 0; i < bits.Length; i++)
            {
                bits[i] = (data[i / 8] & (1 << (i % 8))) != 0;
                // A bit counts as changed when there was no earlier read, when the earlier data
                // was shorter or when the bit differs; previous 01 and now 03 marks only bit 1.
                Changed[i] = previous == null || i / 8 >= previous.Length || bits[i] != ((previous[i / 8] & (1 << (i % 8))) != 0);
            }
        }

        public int Count => bits.Length;

        public bool[] Changed { get; private set; }

        /// <summary>
        /// Setting a bit changes only this instance, and it reaches the simulator only when the
        /// array is passed to SetValue; Changed is not updated.
        /// </summary>
        public bool this[int Bit]
        {
            get { return bits[Bit]; }
            set { bits[Bit] = value; }
        }

        internal byte[] ToBytes()
        {
            // Rounds up to whole bytes, so an array built from N bytes gives back N bytes.
            byte[] b = new byte[(bits.Length + 7) / 8];
            for (int i = 0; i < bits.Length; i++)
                if (bits[i]) b[i / 8] |= (byte)(1 << (i % 8));
            return b;
        }
    }
}
