// Stand-in for CodeStage.AntiCheat.ObscuredTypes: values kept masked in memory with a random key,
// converted to and from the plain types.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class Mask
    {
        private static readonly Random _random = new Random();

        internal static long NewKey()
        {
            return _random.Next(1, int.MaxValue);
        }
    }

    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private long _key;
        private long _masked;

        private ObscuredInt(int value)
        {
            _key = Mask.NewKey();
            _masked = value ^ _key;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        /// <summary>
        /// Decoding here only removes the XOR mask. The library's obscured types can also report
        /// tampered values to its cheating detector, and these stubs never do that check.
        /// </summary>
        public static implicit operator int(ObscuredInt value) { return (int)(value._masked ^ value._key); }
        public static ObscuredInt operator ++(ObscuredInt value) { return (int)value + 1; }
        public static ObscuredInt operator --(ObscuredInt value) { return (int)value - 1; }
        public bool Equals(ObscuredInt other) { return (int)this == (int)other; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return ((int)this).GetHashCode(); }
        public override string ToString() { return ((int)this).ToString(); }
    }

    public struct ObscuredLong
    {
        private long _key;
        private long _masked;

        private ObscuredLong(long value)
        {
            _key = Mask.NewKey();
            _masked = value ^ _key;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value._masked ^ value._key; }
        public override string ToString() { return ((long)this).ToString(); }
    }

    public struct ObscuredFloat
    {
        private long _key;
        private long _masked;

        private ObscuredFloat(float value)
        {
            _key = Mask.NewKey();
            _masked = BitConverter.SingleToInt32Bits(value) ^ _key;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return BitConverter.Int32BitsToSingle((int)(value._masked ^ value._key)); }
        public override string ToString() { return ((float)this).ToString(); }
    }

    public struct ObscuredBool
    {
        private long _key;
        private long _masked;

        private ObscuredBool(bool value)
        {
            _key = Mask.NewKey();
            _masked = (value ? 1 : 0) ^ _key;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return (value._masked ^ value._key) == 1; }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    public sealed class ObscuredString
    {
        private readonly char _key;
        private readonly char[] _masked;

        private ObscuredString(string value)
        {
            _key = (char)Mask.NewKey();
            _masked = value.ToCharArray();
            for (int i = 0; i < _masked.Length; i++) _masked[i] ^= _key;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value)
        {
            if (ReferenceEquals(value, null)) return null;
            var plain = new char[value._masked.Length];
            for (int i = 0; i < plain.Length; i++) plain[i] = (char)(value._masked[i] ^ value._key);
            return new string(plain);
        }

        public override string ToString() { return this; }
    }
}
