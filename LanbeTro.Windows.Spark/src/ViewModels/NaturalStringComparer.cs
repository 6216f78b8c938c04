/*
 * Orders strings with digit runs compared as whole numbers and other characters compared one at a
 * time, case-insensitively in the current culture. Compare only forwards to StrCmpLogicalW, so the
 * comparer can be passed to sorts such as OrderByDescending in SparkSubscriptionViewModel.
 */
using System;
using System.Collections.Generic;

namespace LanbeTro.Windows.Spark.ViewModels
{
    /// <summary>
    /// Compares strings the way Explorer sorts file names: runs of digits compare by their number
    /// ("3.10" is after "3.9"), everything else compares without case. A null string sorts first.
    /// </summary>
    public class NaturalStringComparer : IComparer<string>
    {
        public int Compare(string x, string y) => StrCmpLogicalW(x, y);

        public static int StrCmpLogicalW(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            // i walks x and j walks y separately, because digit runs of different lengths move
            // them by different amounts.
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are trimmed, so "007" and "7" are equal and the walk goes on
                    // past them. A run of only zeros becomes empty and sorts below any other
                    // number.
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    // With zeros gone, a longer run is the larger number ("10" against "9": 2 > 1,
                    // so "3.10" sorts after "3.9"). Runs of equal length compare digit by digit,
                    // with no conversion to int, so long runs cannot overflow.
                    int result = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (result != 0)
                        return Math.Sign(result);
                }
                else
                {
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (result != 0)
                        return Math.Sign(result);
                    i++;
                    j++;
                }
            }
            // When one string runs out and everything so far is equal, the one with more left
            // sorts later: "ab" against "abc" gives 0 against 1, so -1.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
