/*
 * A hidden launcher form: when it loads, it hides itself and shows the shared MainFrm as a centred
 * modal dialog. When that dialog returns, it ends the application.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace D224
{
    public class BaseFrm : System.Windows.Forms.Form
    {
        // 主菜单窗体
        public static MainFrm m_main = new MainFrm();
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public BaseFrm()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        private void BaseFrm_Load(object sender, System.EventArgs e)
        {
            // Hiding first keeps this empty launcher window out of view for as long as MainFrm is
            // open.
            this.Hide();            

            m_main.StartPosition = FormStartPosition.CenterScreen;
            // ShowDialog blocks here until MainFrm closes, so Application.Exit below runs only
            // after the user leaves the main window.
            m_main.ShowDialog();
            // 主窗体关闭后退出程序 (closing MainFrm ends the program)
            Application.Exit();
        }


        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            this.Hide();
            base.Dispose(disposing);
        }



        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "BaseFrm";
            this.Text = "BaseFrm";
            this.Load += new System.EventHandler(this.BaseFrm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
