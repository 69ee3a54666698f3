/*
 * Provides a string-pair tuple and an equality comparer that matches pairs item by item under a
 * chosen StringComparison. The comparer hashes with the StringComparer matching that comparison,
 * so pairs it calls equal also hash equal.
 */
using System;
using System.Collections.Generic;

namespace CaldaVan.CommonUtil
{
  public class StringPair : Tuple<string, string>
  {
    public StringPair(string item1, string item2) : base(item1, item2) { }
    public override int GetHashCode()
    {
      int hash = 31;
      // A null Item1 or Item2 makes this throw NullReferenceException.
      hash = hash * 486187739 + Item1.GetHashCode();
      hash = hash * 486187739 + Item2.GetHashCode();
      return hash;
    }
  }

  public class StringPairComparer : EqualityComparer<Tuple<string, string>>
  {
    public StringPairComparer(StringComparison comparisonType)
    {
      ComparisonType = comparisonType;
    }
    public StringComparison ComparisonType { get; protected set; }
    public override bool Equals(Tuple<string, string> x, Tuple<string, string> y)
    {
      // Returns false when either side is null, so two nulls also count as unequal.
      if (x == null || y == null) return false;
      return x.Item1.Equals(y.Item1, ComparisonType) && x.Item2.Equals(y.Item2, ComparisonType);
    }
    public override int GetHashCode(Tuple<string, string> obj)
    {
      // Uses the same comparison rules as Equals; under OrdinalIgnoreCase, ("A","b") and ("a","B")
      // are equal and hash the same.
      StringComparer comparer = GetStringComparer(ComparisonType);
      int hash = 31;
      hash = hash * 486187739 + comparer.GetHashCode(obj.Item1);
      hash = hash * 486187739 + comparer.GetHashCode(obj.Item2);
      return hash;
    }

    private static StringComparer GetStringComparer(StringComparison comparisonType)
    {
      switch (comparisonType)
      {
        case StringComparison.CurrentCulture: return StringComparer.CurrentCulture;
        case StringComparison.CurrentCultureIgnoreCase: return StringComparer.CurrentCultureIgnoreCase;
        case StringComparison.InvariantCulture: return StringComparer.InvariantCulture;
        case StringComparison.InvariantCultureIgnoreCase: return StringComparer.InvariantCultureIgnoreCase;
        case StringComparison.OrdinalIgnoreCase: return StringComparer.OrdinalIgnoreCase;
        // Covers Ordinal and any other value not listed above.
        default: return StringComparer.Ordinal;
      }
    }

    /// <summary>
    /// Created once and shared by every caller of InvariantCulture.
    /// </summary>
    private static readonly StringPairComparer _invariantComparer = new StringPairComparer(StringComparison.InvariantCulture);
    public static StringPairComparer InvariantCulture { get { return _invariantComparer; } }
  }
}
