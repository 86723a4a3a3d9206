/*
 * Declares shared enums, string constants and delegate types with no state or logic. Each enum
 * fixes the integer values its members carry.
 */
namespace D224.BaseClass
{
    using System;

    public enum COMMSTATUS
    {
        FAIlST,
        SUCESS
    }

    public enum DGVDataElement
    {
        DeviceIP,
        DeviceType,
        DeviceName,
        VerNum
    }

    /// <summary>
    /// Backed by byte, so each member casts to a single byte without loss; 0x10 is 16.
    /// </summary>
    public enum FuncCode : byte
    {
        ReadAll = 3,
        SendData = 6,
        WriteAll = 0x10
    }

    public delegate void JobFinishCallback(object state);

    /// <summary>
    /// OK is zero and every failure is negative, so a single test for a value below zero catches
    /// all errors.
    /// </summary>
    public enum MODBUSRESULT
    {
        OK = 0,
        Timeout = -1,
        DataAddrInvalid = -2,
        DataValueInvalid = -3,
        UnknownFunCode = -4,
        DataCheckFall = -5,
        UnknownError = -6,
        DataFormatError = -7,
        PortOpenFall = -8
    }

    public enum NetStyleWork
    {
        UDP,
        TCP
    }

    public delegate bool OnErrorCallback(Exception exc);

    /// <summary>
    /// Holds only constants, so it carries no instance data. Each value is a four-digit string and
    /// compares as text.
    /// </summary>
    public struct StartAddress
    {
        public const string BOARDCAST = "0000";
        public const string CHANGEPASSWORD = "0002";
        public const string CMPPASSWORD = "0001";
        public const string DEDAULTREAD = "0004";
        public const string DEDAULTWRITE = "0007";
        public const string READ = "0006";
        public const string RESET = "0003";
        public const string WRITE = "0005";
    }

    public delegate void ThreadActivationCallback();

    public delegate void beginInvokeDelegate();

    public delegate void beginInvokeDelegate1(string s);
}
