namespace D224
{
    /// <summary>
    /// Letters give the byte order within the value. Members number from 0 in declaration order, so
    /// inserting one anywhere but the end renumbers all later ones.
    /// </summary>
    public enum DATATYPE
    {
        //bool型数据
        DATA_BOOL=0,
        //有符号数据，AB顺序
        DATA_SIGNED_AB,
        //有符号数据，BA顺序
        DATA_SIGNED_BA ,
        //无符号数据，AB顺序
        DATA_UNSIGNED_AB,
        //无符号数据，BA顺序
        DATA_UNSIGNED_BA,
        //4bytes，ABCD顺序--长整型
        DATA_LONG_ABCD,
        //4bytes，BADC顺序--长整型
        DATA_LONG_BADC,
        //4bytes，DCBA顺序--长整型
        DATA_LONG_DCBA,
        //4bytes，CDAB顺序--长整型
        DATA_LONG_CDAB,
        //4bytes，ABCD顺序--无符号长整型
        DATA_UNLONG_ABCD,
        //4bytes，BADC顺序--无符号长整型
        DATA_UNLONG_BADC,
        //4bytes，DCBA顺序--无符号长整型
        DATA_UNLONG_DCBA,
        //4bytes，CDAB顺序--无符号长整型
        DATA_UNLONG_CDAB,
        //4bytes，ABCD顺序--浮点数
        DATA_FLOAT_ABCD,
        //4bytes，BADC顺序--浮点数
        DATA_FLOAT_BADC,
        //4bytes，DCBA顺序--浮点数
        DATA_FLOAT_DCBA,
        //4bytes，CDAB顺序--浮点数
        DATA_FLOAT_CDAB,
        //8bytes，按ABCDEFGH顺序----双精度浮点数
        DATA_DOUBLE_ABCDEFGH,
        //8bytes，按GHEFCDAB顺序 ----双精度浮点数
        DATA_DOUBLE_GHEFCDAB,
        //8bytes，按BADCFEHG顺序 ----双精度浮点数
        DATA_DOUBLE_BADCFEHG,
        //8bytes，按HGFEDCBA顺序 ----双精度浮点数
        DATA_DOUBLE_HGFEDCBA,
    }
}
