/*
 * Declares a callback signature that hands a DataTable to its target.
 */
namespace D224
{
    using System.Data;

    public delegate void SetDtCallback(DataTable dt);
}
