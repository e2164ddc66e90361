using System;
using System.Runtime.InteropServices;

namespace IMVCM
{
    /// <summary>
    /// The WM_COPYDATA structure: a code, the byte count of the data and the data itself.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
