/*
 * Lists devices found on the local network and opens the login dialog for the chosen one. Loading
 * starts receiving on the shared static UDP client and sets the language combo, whose change
 * handler relabels the form. A search empties the device dictionaries and grid, sets
 * m_IsAutoSearch, broadcasts the search frame, waits about one second while pumping window
 * messages, clears the flag and lists whatever DictCOMBroadReply then holds. Selecting a row
 * stores its "ip:port" in strCurDevice, and Login shows the single LandFrm; all of this state is
 * static, so other forms reach it through MainFrm.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using D224.BaseClass;
using D224.DialogFrms;

namespace D224
{
    /// <summary>
    /// 主窗体：搜索局域网设备，列出设备并登陆
    /// Main window: searches the LAN for devices, lists them and logs in to one.
    /// </summary>
    public class MainFrm : System.Windows.Forms.Form
    {
        #region //Work member
        /// <summary>
        /// 当前语言 (the chosen language)
        /// </summary>
        public static LanguageStyte m_languageSelect = LanguageStyte.Chinese;

        /// <summary>
        /// 搜索到的设备，键为"ip:port" (devices found, keyed "ip:port")
        /// </summary>
        public static Dictionary<string, COMMSTRUCT.udp_broad_reply_t> DictCOMBroadReply = new Dictionary<string, COMMSTRUCT.udp_broad_reply_t>();
        /// <summary>
        /// Emptied together with DictCOMBroadReply at the start of every search, so neither keeps
        /// devices from an earlier search.
        /// </summary>
        public static Dictionary<string, COMMSTRUCT.sys_info_t> DictCOMInfo = new Dictionary<string, COMMSTRUCT.sys_info_t>();

        /// <summary>
        /// 当前选中的设备"ip:port" (the selected device)
        /// </summary>
        public static string strCurDevice = string.Empty;

        /// <summary>
        /// UDP网络服务 (the one UDP client)
        /// </summary>
        public static UDPNet m_UdpNetClient = new UDPNet();

        /// <summary>
        /// 登陆标记 (login flags)
        /// </summary>
        public static bool m_bSuccessLand = false;
        public static bool m_bSuccessLand1 = false;
        public static bool m_IsFirstLand = false;

        /// <summary>
        /// 正在搜索设备 (replies are being collected)
        /// </summary>
        public static bool m_IsAutoSearch = false;

        /// <summary>
        /// 接收到的数据 (the last data received)
        /// </summary>
        public static string m_RevSocketResult = string.Empty;

        /// <summary>
        /// 设备的广播应答和信息 (a device's broadcast reply and information)
        /// </summary>
        public static COMMSTRUCT.udp_broad_reply_t m_BroadReply;
        public static COMMSTRUCT.sys_info_t m_info;

        /// <summary>
        /// 登陆窗体 (the one login dialog)
        /// </summary>
        private LandFrm m_LandFrm = new LandFrm();
        #endregion

        /// <summary>
        /// The grid's columns are added in the order IP, type, name, version; the search fills rows
        /// in that order and the selection handler reads the IP cell by the DGVDataElement.DeviceIP
        /// index, so all three must stay in step.
        /// </summary>
        private DataGridView dgvDevice;
        private DataGridViewTextBoxColumn DeviceIP;
        private DataGridViewTextBoxColumn DeviceType;
        private DataGridViewTextBoxColumn DeviceName;
        private DataGridViewTextBoxColumn VerNum;
        private Button btnSearch;
        private Button btnLogin;
        private ComboBox cmbLanguage;
        private System.ComponentModel.IContainer components = null;

        #region //MAIN -- Constructor --
        /// <summary>
        /// Captions are not set here; init runs when the form becomes visible and when the language
        /// combo changes.
        /// </summary>
        public MainFrm()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 等待：nTimes次，每次nInterval毫秒，bDoEvents时处理窗体消息
        /// Sleeps nTimes times nInterval ms, processing the window's messages between sleeps when bDoEvents is set.
        /// </summary>
        public static void SleepOnTime(int nTimes, int nInterval, bool bDoEvents)
        {
            // The total wait is nTimes × nInterval ms, e.g. the search's 100 × 10 = 1000 ms.
            for (int i = 0; i < nTimes; i++)
            {
                Thread.Sleep(nInterval);
                // 只在窗体的线程处理消息 (only the window's own thread processes its messages)
                if (bDoEvents && !BaseFrm.m_main.InvokeRequired)
                {
                    // While waiting, queued clicks and paint messages run, so other handlers can
                    // execute before the caller resumes.
                    Application.DoEvents();
                }
            }
        }

        #region //初始化界面
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void init()
        {
            // Every value other than Chinese gets the English captions.
            if (m_languageSelect == LanguageStyte.Chinese)
            {
                this.Text = "设备管理";
                btnSearch.Text = "搜索";
                btnLogin.Text = "登陆";
                DeviceIP.HeaderText = "设备IP";
                DeviceType.HeaderText = "设备类型";
                DeviceName.HeaderText = "设备名称";
                VerNum.HeaderText = "版本号";
            }
            else
            {
                this.Text = "Device Manager";
                btnSearch.Text = "Search";
                btnLogin.Text = "Login";
                DeviceIP.HeaderText = "DeviceIP";
                DeviceType.HeaderText = "DeviceType";
                DeviceName.HeaderText = "DeviceName";
                VerNum.HeaderText = "VerNum";
            }
            dgvDevice.Invalidate();
        }
        #endregion

        #region //主界面的事件
        /// <summary>
        /// Receiving starts before any search can be sent. Setting SelectedIndex fires
        /// cmbLanguage_SelectedIndexChanged when the index changes, which runs init; the cast
        /// assumes LanguageStyte's values match the items' order, 中文 then English.
        /// </summary>
        private void MainFrm_Load(object sender, EventArgs e)
        {
            //开启接收线程 (start the receive thread)
            m_UdpNetClient.ReceiveData();
            cmbLanguage.SelectedIndex = (int)m_languageSelect;
        }

        /// <summary>
        /// Fires on both showing and hiding, so captions are reapplied each time.
        /// </summary>
        private void MainFrm_VisibleChanged(object sender, EventArgs e)
        {
            init();
        }

        /// <summary>
        /// 搜索设备 (search the LAN for devices)
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            DictCOMBroadReply.Clear();
            DictCOMInfo.Clear();
            dgvDevice.Rows.Clear();
            // The flag stays true only across the broadcast and the one-second wait below.
            m_IsAutoSearch = true;
            // Address and port come from m_IpSendPoint and m_IpPort, which Program.Main sets when
            // given exactly two arguments; Convert.ToInt32 throws if the port text is not a
            // number.
            m_UdpNetClient.SetSendPoint(m_UdpNetClient.m_IpSendPoint, Convert.ToInt32(m_UdpNetClient.m_IpPort));
            m_UdpNetClient.Send(StartAddress.BOARDCAST);
            SleepOnTime(100, 10, true);
            m_IsAutoSearch = false;
            foreach (KeyValuePair<string, COMMSTRUCT.udp_broad_reply_t> item in DictCOMBroadReply)
            {
                // The device fields are char arrays; Trim('\0') strips the NUL padding so the
                // cells show only the text.
                dgvDevice.Rows.Add(item.Key,
                    new string(item.Value.dev_type).Trim('\0'),
                    new string(item.Value.dev_name).Trim('\0'),
                    new string(item.Value.dev_version).Trim('\0'));
            }
        }

        /// <summary>
        /// 选中的设备 (the selected row is the current device)
        /// </summary>
        private void dgvDevice_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid is empty, for example right after a search clears
            // it; strCurDevice then keeps its previous value.
            if (dgvDevice.CurrentRow != null)
            {
                strCurDevice = Convert.ToString(dgvDevice.CurrentRow.Cells[(int)DGVDataElement.DeviceIP].Value);
            }
        }

        /// <summary>
        /// 登陆选中的设备 (log in to the selected device)
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Shows the one LandFrm instance modelessly, owned by the main window.
            m_LandFrm.Show(this);
        }

        /// <summary>
        /// 选择语言 (choose the language)
        /// </summary>
        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_languageSelect = (LanguageStyte)cmbLanguage.SelectedIndex;
            init();
        }
        #endregion

        #region //Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Designer layout; the grid is read-only, single-select and full-row, so one whole row is
        /// selected at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvDevice = new System.Windows.Forms.DataGridView();
            this.DeviceIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VerNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnLogin = new System.Windows.Forms.Button();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvDevice
            // 
            this.dgvDevice.AllowUserToAddRows = false;
            this.dgvDevice.AllowUserToDeleteRows = false;
            this.dgvDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvDevice.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDevice.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DeviceIP,
            this.DeviceType,
            this.DeviceName,
            this.VerNum});
            this.dgvDevice.Location = new System.Drawing.Point(12, 41);
            this.dgvDevice.MultiSelect = false;
            this.dgvDevice.Name = "dgvDevice";
            this.dgvDevice.ReadOnly = true;
            this.dgvDevice.RowHeadersVisible = false;
            this.dgvDevice.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDevice.Size = new System.Drawing.Size(560, 308);
            this.dgvDevice.TabIndex = 3;
            this.dgvDevice.SelectionChanged += new System.EventHandler(this.dgvDevice_SelectionChanged);
            // 
            // DeviceIP
            // 
            this.DeviceIP.Name = "DeviceIP";
            this.DeviceIP.ReadOnly = true;
            // 
            // DeviceType
            // 
            this.DeviceType.Name = "DeviceType";
            this.DeviceType.ReadOnly = true;
            // 
            // DeviceName
            // 
            this.DeviceName.Name = "DeviceName";
            this.DeviceName.ReadOnly = true;
            // 
            // VerNum
            // 
            this.VerNum.Name = "VerNum";
            this.VerNum.ReadOnly = true;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(12, 12);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(90, 23);
            this.btnSearch.TabIndex = 0;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(108, 12);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(90, 23);
            this.btnLogin.TabIndex = 1;
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Items.AddRange(new object[] {
            "中文",
            "English"});
            this.cmbLanguage.Location = new System.Drawing.Point(472, 13);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(100, 20);
            this.cmbLanguage.TabIndex = 2;
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.dgvDevice);
            this.Name = "MainFrm";
            this.Load += new System.EventHandler(this.MainFrm_Load);
            this.VisibleChanged += new System.EventHandler(this.MainFrm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDevice)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
