/*
 * Describes a register record laid out for marshalling as a fixed block of bytes.
 */
namespace D224
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// With Pack=1 there is no padding, so the marshalled size is 192 bytes. Each array must hold
    /// exactly its SizeConst elements when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct RegInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] HighLim;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public byte[] LowLim;
        public byte DataType;
        public byte attrib;
        public ushort RegAddr;
        public ushort ConfirmSec;
        public double ratio;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=40)]
        public byte[] name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=40)]
        public byte[] HighSms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=40)]
        public byte[] LowSms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=40)]
        public byte[] RecoverSms;
        public byte DevID;
        public byte enable;
    }
}
