/*
 * Holds an int only as its bits XORed with a random key, which is redrawn on every write.
 * Instances compare by decoded value, so they can be sorted.
 */
using System;
using UnityEngine;

public class SInt : IComparable<SInt>
{
    static readonly System.Random _random = new System.Random();

    public SInt()
    {
        _key = (uint)_random.Next(100000, 999999);
        Value = 0;
    }

    public SInt(int startValue)
    {
        _key = (uint)_random.Next(100000, 999999);
        Value = startValue;
    }

    uint _key;
    /// <summary>
    /// Encoded bits. Decoding needs the matching _key, so the two fields must always change
    /// together in the setter.
    /// </summary>
    uint _value;

    public int Value
    {
        get
        {
            // XOR with the same key undoes the encoding. For example, 5 stored under key 3 is kept
            // as 6, and 6 ^ 3 gives 5 again.
            SecurityHelper.converter.@uint = _value ^ _key;
            return SecurityHelper.converter.@int;
        }
        set
        {
            SecurityHelper.converter.@int = value;
            // A fresh key per write means the stored bits change even when the same number is
            // assigned twice.
            _key = (uint)_random.Next(100000, 999999);
            _value = SecurityHelper.converter.@uint ^ _key;
        }
    }

    public string ToDebugString()
    {
        return "value = " + Value + ", stored value = " + _value + ", key = " + _key;
    }

    public int CompareTo(SInt other)
    {
        // The difference is clamped to a sign. For example, 7 vs 3 gives 4, which becomes 1, and 3
        // vs 7 gives -1. other must not be null.
        return Mathf.Clamp(Value - other.Value, -1, 1);
    }

    public override string ToString()
    {
        return Value.ToString().Trim();
    }

    public string ToString(string format)
    {
        return Value.ToString(format);
    }
}
