namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Comparison operators numbered 0 to 6, with None meaning no comparison.
    /// </summary>
    public enum SQLComparisonOperator : byte
    {
        None = 0,
        Is,
        Not,
        LessThan,
        LessEqual,
        GreaterThan,
        GreaterEqual,
    }
}
