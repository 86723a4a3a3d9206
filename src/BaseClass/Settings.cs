using System;

namespace D224.BaseClass
{
    /// <summary>
    /// Settings are stored in Settings.ini next to the executable, under the sections Land, Serial
    /// and Net. Serial keys carry the port index, from ComPort0 to ComPort2.
    /// </summary>
    public class Settings
    {
        //serial
        public const int SERAILSUM = 3;
        private string m_sFileName = "Settings.ini";
        public string[] m_nComPortNum = new string[SERAILSUM];
        public string[] m_nBaudRate = new string[SERAILSUM];
        public string[] m_nDataBits = new string[SERAILSUM];
        public string[] m_fStopBits = new string[SERAILSUM];
        public string[] m_nParity = new string[SERAILSUM];
        public string[] m_nFlowControl = new string[SERAILSUM];
        public int m_nPackLength = 400;
        public int m_nPackInterval = 10;
        public string m_LandPassword = "123456";
        public string m_strDebugDataFileName = System.AppDomain.CurrentDomain.BaseDirectory+"Log.ini";
        public bool Load()
        {
            string m_sFileName1 = System.AppDomain.CurrentDomain.BaseDirectory + m_sFileName;
            string strTemp ,strReturn;
            //是否允许登录密码
            try
            {
                // Load returns false at the first failure. Fields read before the failure keep
                // their new values, and the rest keep what they held.
                strReturn = INIHelper.Read("Land", "LandPassword", m_sFileName1);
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
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
                    m_nComPortNum[i] = strReturn;

                    strTemp = string.Format("BaudRate{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
                    m_nBaudRate[i] = strReturn;

                    strTemp = string.Format("DataBits{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
                    m_nDataBits[i] = strReturn;

                    strTemp = string.Format("StopBits{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
                    m_fStopBits[i] = strReturn;

                    strTemp = string.Format("Parity{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
                    m_nParity[i] = strReturn;

                    strTemp = string.Format("FlowControl{0}", i);
                    strReturn = INIHelper.Read("Serial", strTemp, m_sFileName1);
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
                strReturn = INIHelper.Read("Net", "PackLength", m_sFileName1);
                // Both values must parse as integers. If PackInterval fails, PackLength has
                // already been updated.
                m_nPackLength = Convert.ToInt32(strReturn);
                strReturn = INIHelper.Read("Net", "PackInterval", m_sFileName1);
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
            string m_sFileName1 = System.AppDomain.CurrentDomain.BaseDirectory +  m_sFileName;
            string strTemp;

            //是否允许登录密码

            try
            {
                INIHelper.Write("Land", "LandPassword", m_LandPassword, m_sFileName1);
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
                    // The serial arrays start out holding nulls. Calling Save before they are
                    // filled throws at port 0 and returns false, after the password has already
                    // been written.
                    INIHelper.Write("Serial", strTemp, m_nComPortNum[i].ToString(), m_sFileName1);

                    strTemp = string.Format("BaudRate{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nBaudRate[i].ToString(), m_sFileName1);

                    strTemp = string.Format("DataBits{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nDataBits[i].ToString(), m_sFileName1);

                    strTemp = string.Format("StopBits{0}", i);
                    INIHelper.Write("Serial", strTemp, m_fStopBits[i].ToString(), m_sFileName1);

                    strTemp = string.Format("Parity{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nParity[i].ToString(), m_sFileName1);

                    strTemp = string.Format("FlowControl{0}", i);
                    INIHelper.Write("Serial", strTemp, m_nFlowControl[i].ToString(), m_sFileName1);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            //网口
            try
            {


                // Reached only if every serial entry was written.
                INIHelper.Write("Net", "PackLength", m_nPackLength.ToString(), m_sFileName1);
                INIHelper.Write("Net", "PackInterval", m_nPackInterval.ToString(), m_sFileName1);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

    }



}
