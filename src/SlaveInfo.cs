/*
 * Holds a one-byte-packed record of identifiers, addresses and counts; its marshalled size is 13
 * bytes.
 */
namespace D224
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct SlaveInfo
    {
        public byte TarId;
        public byte FunCode;
        public ushort StartAddr;
        public ushort no;
        public ushort RegSeq;
        public ushort len;
        public byte Index;
        public byte DevID;
        public byte SrcType;
    }
}
