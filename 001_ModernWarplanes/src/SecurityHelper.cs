using System.Runtime.InteropServices;

/// <summary>
/// Shared scratch space for SInt and SEnum: the same four bytes read as int or as uint.
/// </summary>
public static class SecurityHelper
{
    [StructLayout(LayoutKind.Explicit)]
    public struct IntUIntConverter
    {
        [FieldOffset(0)]
        public int @int;
        [FieldOffset(0)]
        public uint @uint;
    }

    public static IntUIntConverter converter;
}
