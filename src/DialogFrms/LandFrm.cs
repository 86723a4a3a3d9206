/*
 * Shows a password dialog that logs in to the selected device over UDP and records the outcome in
 * static state on MainFrm. OK sends the password through MainFrm.m_UdpNetClient to the ip:port in
 * MainFrm.strCurDevice, waits, then reads the reply the client stored in m_RcvByteResult; Cancel
 * marks the login as failed. The form is hidden rather than closed, and its captions are reapplied
 * in Chinese or English on every visibility change. The file also declares CommInstruct, a value
 * type whose properties wrap private fields for a head byte, function code, start address, length,
 * content and a hear byte.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using D224.BaseClass;
namespace D224.DialogFrms
{
    /// <summary>
    /// We add the password landing interface of the server here
    /// </summary>
    public class LandFrm :  System.Windows.Forms.Form
    {
        #region //Work member


        
        /// <summary>
        /// 成功登陆标记
        /// </summary>
        public string m_LandPassword = "";
        /// <summary>
        /// Set only by btnLandOK_Click; it becomes true after any non-empty reply that lacks "88".
        /// </summary>
        public bool m_IsCorrectPassword = false;
        #endregion

        /// <summary>
        /// Land Mode Password Prompt
        /// </summary>
        private System.Windows.Forms.TextBox testLandPassword;
        private System.Windows.Forms.Button btnLandOK;
        private System.Windows.Forms.Button btnLandCancel;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private Label label2;
        private System.ComponentModel.IContainer components = null;

        #region //MAIN -- Constructor --

        public LandFrm()
        {
            InitializeComponent();
        }

        #endregion

        #region //初始化界面

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void init()
        {
            // Runs on every VisibleChanged, including when the form is hidden, so the captions
            // follow the current MainFrm.m_languageSelect.
            if (this.Visible == true)
            {
                this.TopLevel = true;
            }
            if (MainFrm.m_languageSelect == LanguageStyte.Chinese)
            {
                this.Text = "登陆...";
                label2.Text = "密码";
                btnLandOK.Text = "确定";
                btnLandCancel.Text = "取消";
            }
            else
            {
                this.Text = "Load...";
                label2.Text = "PassWord:";
                btnLandOK.Text = "OK";
                btnLandCancel.Text = "Cancle";
            }
        }
                #endregion

        #region //登录界面的事件
        /// <summary>
        /// 登陆界面的确认按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLandOK_Click(object sender, EventArgs e)
        {
            // With no entries in MainFrm.DictCOMBroadReply, the click does nothing and shows no
            // message.
            if (MainFrm.DictCOMBroadReply.Count>0)
            {
                if (testLandPassword.Text.Length > 0)
                {
                    // The button stays disabled for the whole blocking exchange and is re-enabled
                    // on every path below, which stops repeated sends while waiting.
                    btnLandOK.Enabled = false;
                    // strCurDevice must have the form ip:port; without a colon, strDevice[1]
                    // throws IndexOutOfRangeException.
                    string[] strDevice = MainFrm.strCurDevice.Split(new Char[] { ':' });
                    string ip = strDevice[0];
                    string port = strDevice[1];                    
                    byte[] udpbroadcast = MainFrm.m_UdpNetClient.SetPacketHexStringData(FuncCode.SendData,
                         "0001",
                        testLandPassword.Text,
                         0,0);
                    // Clearing the shared result first keeps an earlier reply from being read as
                    // the answer to this request.
                    MainFrm.m_UdpNetClient.m_RcvByteResult = string.Empty;
                    MainFrm.m_UdpNetClient.Send(udpbroadcast, ip, port);
                    // Blocks on MainFrm.SleepOnTime to give the device time to answer before the
                    // stored result is read.
                    MainFrm.SleepOnTime(10, 10, true);
                    string strRetByHex = MainFrm.m_UdpNetClient.GetPacketHex(MainFrm.m_UdpNetClient.m_RcvByteResult, FuncCode.SendData, "0001");
                    System.Diagnostics.Trace.WriteLine(strRetByHex);
                    // A "88" anywhere in the hex reply counts as a wrong password, an empty string
                    // as no reply, and any other reply as success.
                    if (strRetByHex.Contains("88"))
                    {
                        System.Diagnostics.Trace.WriteLine("密码错误");

                        if (MainFrm.m_languageSelect == LanguageStyte.Chinese)
                        {
                            MessageBox.Show("密码错误！");
                        }
                        else
                        {
                            MessageBox.Show("Wrong Password！");
                        }

                        btnLandOK.Enabled = true;
                        m_IsCorrectPassword = false;                        
                    }
                    else if (strRetByHex.Length == 0)
                    {
                        System.Diagnostics.Trace.WriteLine("接受数据为空");
                        m_IsCorrectPassword = false;
                        btnLandOK.Enabled = true;
                    }
                    else
                    {
                        m_IsCorrectPassword = true;
                        if (m_IsCorrectPassword)
                        {                            
                            // Success is published through MainFrm statics; the form is hidden
                            // rather than closed, so the same instance can be shown again.
                            MainFrm.m_bSuccessLand = true;                          
                            if (MainFrm.m_languageSelect == LanguageStyte.Chinese)
                            {
                                MessageBox.Show("成功登陆！");

                            }
                            else
                            {
                                MessageBox.Show("Land Success!");
                            }
                            this.Hide();
                        }
                        else
                        {
                            if (MainFrm.m_languageSelect == LanguageStyte.Chinese)
                            {
                                MessageBox.Show("登陆失败,设备连接异常！");

                            }
                            else
                            {
                                MessageBox.Show("Land Failure,Abnormal device connection!");
                            }
                            MainFrm.m_bSuccessLand = false;
                        }
                        btnLandOK.Enabled = true;
                        // These two flags are set after any non-empty reply without "88",
                        // whichever branch ran above.
                        MainFrm.m_bSuccessLand1 = true;
                        MainFrm.m_IsFirstLand = true;
                    }
                }
                else
                {
                    if (MainFrm.m_languageSelect == LanguageStyte.Chinese)
                    {
                        MessageBox.Show("请输入服务器密码！");
                    }
                    else
                    {
                        MessageBox.Show("Please enter the server passwor！");
                    }
                }
            }
        }

        /// <summary>
        /// 取消登陆按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLandCancel_Click(object sender, EventArgs e)
        {
            // When the form is shown modally, the DialogResult.Cancel set on this button in
            // InitializeComponent also ends the dialog, and Esc triggers it through CancelButton.
            MainFrm.m_bSuccessLand = false;
            this.Hide();
        }
        #endregion


        private void LandFrm_VisibleChanged(object sender, EventArgs e)
        {
            init();
        }
        #region //Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            this.Hide();
        }
        #endregion



        /// <summary>
        /// The password box and its caption label sit in panels spanning two columns of a table
        /// layout; Enter triggers OK through AcceptButton, and sizes and positions come from the
        /// form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LandFrm));
            this.testLandPassword = new System.Windows.Forms.TextBox();
            this.btnLandOK = new System.Windows.Forms.Button();
            this.btnLandCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // testLandPassword
            // 
            resources.ApplyResources(this.testLandPassword, "testLandPassword");
            this.testLandPassword.Name = "testLandPassword";
            // 
            // btnLandOK
            // 
            resources.ApplyResources(this.btnLandOK, "btnLandOK");
            this.btnLandOK.Name = "btnLandOK";
            this.btnLandOK.UseVisualStyleBackColor = true;
            this.btnLandOK.Click += new System.EventHandler(this.btnLandOK_Click);
            // 
            // btnLandCancel
            // 
            this.btnLandCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnLandCancel, "btnLandCancel");
            this.btnLandCancel.Name = "btnLandCancel";
            this.btnLandCancel.UseVisualStyleBackColor = true;
            this.btnLandCancel.Click += new System.EventHandler(this.btnLandCancel_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnLandCancel, 4, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnLandOK, 2, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.testLandPassword);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel2, 2);
            this.panel2.Controls.Add(this.label2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // LandFrm
            // 
            this.AcceptButton = this.btnLandOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.CancelButton = this.btnLandCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LandFrm";
            this.VisibleChanged += new System.EventHandler(this.LandFrm_VisibleChanged);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
namespace D224.BaseClass
{
    #region //CommandStruct -- Instruction Structure
    /// <summary>
    /// 通讯协议结构
    /// </summary>
    public struct CommInstruct
    {
        
        /// <summary>
        ///  帧头
        /// </summary>
        private Byte _head;
        public Byte head
        {
            get { return _head; }
            set { _head = value; }
        }

        /// <summary>
        /// 功能码
        /// </summary>
        private FuncCode _func;
        public FuncCode func
        {
            get { return _func; }
            set { _func = value; }
        }

        /// <summary>
        /// 起始位
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(
        System.Runtime.InteropServices.UnmanagedType.ByValArray,
        SizeConst = 2)]
        private string _startAddress;
        public string startAddress
        {
            get { return _startAddress; }
            set { _startAddress = value; }
        }

        /// <summary>
        /// 地址长度
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(
        System.Runtime.InteropServices.UnmanagedType.ByValArray,
        SizeConst = 2)]
        private int _len;
        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        /// <summary>
        /// 参数内容部分
        /// </summary>
        private string _content;
        public string content
        {
            get { return _content; }
            set { _content = value; }
        }

        private byte _hear;
        public byte hear
        {
            get { return _hear; }
            set { _hear = value; }
        }
    }
    #endregion
}
