/*
 * Holds a struct value, in practice an enum or int, only as its bits XORed with a random key, and
 * redraws the key on every write. The getter and setter route the bits through
 * SecurityHelper.converter's @int and @uint fields.
 */
using System;

public class SEnum<T> where T : struct
{
    static readonly Random _random = new Random();

    public SEnum()
    {
        _key = (uint)_random.Next(100000, 999999);
        Value = new T();
    }

    public SEnum(T startValue)
    {
        _key = (uint)_random.Next(100000, 999999);
        Value = startValue;
    }

    /// <summary>
    /// Random key in 100000..999998. The setter replaces it on every assignment, so the value set
    /// by the constructor is overwritten.
    /// </summary>
    uint _key;
    uint _value;

    public T Value
    {
        get
        {
            SecurityHelper.converter.@uint = _value ^ _key;
            // Unboxing the int to T only succeeds when T is int or an enum backed by int. Any
            // other struct throws InvalidCastException.
            return (T)(object)SecurityHelper.converter.@int;
        }
        set
        {
            SecurityHelper.converter.@int = (int)(object)value;
            _key = (uint)_random.Next(100000, 999999);
            _value = SecurityHelper.converter.@uint ^ _key;
        }
    }

    public string ToDebugString()
    {
        return "value = " + Value + ", stored value = " + _value + ", key = " + _key;
    }

    public override string ToString()
    {
        return Value.ToString().Trim();
    }
}
