/*
 * Holds the application's settings and copies them to and from Settings.ini in the application's
 * base directory through INIHelper. Load and Save visit the same keys in the same order. First
 * comes the Land password. Then, for each of the SERAILSUM serial ports, come ComPort, BaudRate,
 * DataBits, StopBits, Parity and FlowControl, each with the port index appended to the key. Last
 * come the Net packet length and interval. Each method returns false at the first exception, so
 * values handled before it have already been read or written.
 */
using System;

namespace D224.BaseClass
{
    public class Settings
    {
        //serial
        public const int SERAILSUM = 3;
        private string m_sFileName = "Settings.ini";
        /// <summary>
        /// The serial arrays each have SERAILSUM slots, and their elements stay null until Load or
        /// a caller fills them.
        /// </summary>
        public string[] m_nComPortNum = new string[SERAILSUM];
        public string[] m_nBaudRate = new string[SERAILSUM];
        public string[] m_nDataBits = new string[SERAILSUM];
        public string[] m_fStopBits = new string[SERAILSUM];
        public string[] m_nParity = new string[SERAILSUM];
        public string[] m_nFlowControl = new string[SERAILSUM];
        /// <summary>
        /// Defaults used until Load replaces them from the Net section.
        /// </summary>
        public int m_nPackLength = 400;
        public int m_nPackInterval = 10;
        public string m_LandPassword = "123456";
        /// <summary>
        /// Built from the base directory once, when the object is created.
        /// </summary>
        public string m_strDebugDataFileName = System.AppDomain.CurrentDomain.BaseDirectory+"Log.ini";
        public bool Load()
        {
            string sFilePath = System.AppDomain.CurrentDomain.BaseDirectory + m_sFileName;
            string strTemp ,strReturn;
            //是否允许登录密码
            try
            {
                strReturn = INIHelper.Read("Land", "LandPassword", sFilePath);
                m_LandPassword = strReturn;
            }
            catch (Exception)
            {
                return false;
            }
            //serial
            for (int i = 0; i < SERAILSUM; i++)
            {
                try
                {
                    //com
                    strTemp = string.Format("ComPort{0}", i);
                    // Each key is the setting name plus the port index; for example, BaudRate0 to
                    // BaudRate2 in the Serial section.
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_nComPortNum[i] = strReturn;

                    strTemp = string.Format("BaudRate{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_nBaudRate[i] = strReturn;

                    strTemp = string.Format("DataBits{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_nDataBits[i] = strReturn;

                    strTemp = string.Format("StopBits{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_fStopBits[i] = strReturn;

                    strTemp = string.Format("Parity{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_nParity[i] = strReturn;

                    strTemp = string.Format("FlowControl{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, sFilePath);
                    m_nFlowControl[i] = strReturn;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            //网口
            try
            {
                strReturn = INIHelper.Read("Net", "PackLength", sFilePath);
                // Convert.ToInt32 throws on text that is not a decimal integer. Load then returns
                // false, after the password and serial values were already replaced.
                m_nPackLength = Convert.ToInt32(strReturn);
                strReturn = INIHelper.Read("Net", "PackInterval", sFilePath);
                m_nPackInterval = Convert.ToInt32(strReturn);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public bool  Save()
        {
            string sFilePath = System.AppDomain.CurrentDomain.BaseDirectory +  m_sFileName;
            string strTemp;

            //是否允许登录密码

            try
            {
                INIHelper.Write("Land", "LandPassword", m_LandPassword, sFilePath);
            }
            catch (Exception)
            {
                return false;
            }
            //serial
            for (int i = 0; i < SERAILSUM; i++)
            {
                try
                {
                    //com
                    strTemp = string.Format("ComPort{0}", i);
                    // ToString on a null element throws, so calling Save before the arrays are
                    // filled returns false here, after the password was already written.
                    INIHelper.Write("Serial", strTemp, m_nComPortNum[i].ToString(), sFilePath);

                    strTemp = string.Format("BaudRate{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nBaudRate[i].ToString(), sFilePath);

                    strTemp = string.Format("DataBits{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nDataBits[i].ToString(), sFilePath);

                    strTemp = string.Format("StopBits{0}", i);
                    INIHelper.Write("Serial", strTemp, m_fStopBits[i].ToString(), sFilePath);

                    strTemp = string.Format("Parity{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nParity[i].ToString(), sFilePath);

                    strTemp = string.Format("FlowControl{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nFlowControl[i].ToString(), sFilePath);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            //网口
            try
            {


                // Written as decimal text so that Load can read them back with Convert.ToInt32.
                INIHelper.Write("Net", "PackLength", m_nPackLength.ToString(), sFilePath);
                INIHelper.Write("Net", "PackInterval", m_nPackInterval.ToString(), sFilePath);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

    }



}
