namespace D224
{
    #region 委托
    /// <summary>
    /// 支持多语言
    /// </summary>
    public enum LanguageStyte
    {
        //中文
        Chinese=0,
        //英文
        Enlish
    }

    /// <summary>
    /// 串口初始化
    /// </summary>
    public delegate void InitDelege();
    #endregion 委托
}
