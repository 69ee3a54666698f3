namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Logical joiners for conditions, And is 1 and Or is 2.
    /// </summary>
    public enum SQLLogicalOperator : byte
    {
        None = 0,
        And,
        Or,
    }
}
