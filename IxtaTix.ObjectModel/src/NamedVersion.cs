/*
 * Parses, orders and prints dotted version numbers with an optional label. The string constructor
 * and TryParse both go through TryParseParts, which keeps the leading run of numeric parts and the
 * text after the first dash. The int constructor always stores three parts. CompareTo holds the
 * one ordering rule, and Equals, the operators and GetHashCode agree with it, so versions that
 * differ only by trailing zeros, such as "8.12" and "8.12.0", are equal and hash alike.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxtaTix.ObjectModel
{
    /// <summary>
    /// A dotted version such as "8.12" or "2.3.11147", optionally followed by a label
    /// ("8.5.1-develop.3"). Versions compare part by part as numbers, missing parts counting as 0;
    /// with equal numbers, a labelled (pre-release) version comes before the plain one.
    /// </summary>
    public class NamedVersion : IComparable<NamedVersion>, IComparable
    {
        /// <summary>
        /// Holds at least one number after any constructor, but the length varies between
        /// instances, so every reader pads missing positions with 0.
        /// </summary>
        private readonly int[] parts;

        public NamedVersion()
            : this(0, 0, 0)
        {
        }

        public NamedVersion(int major, int minor, int patch)
        {
            this.parts = new[] { major, minor, patch };
        }

        /// <summary>
        /// Throws FormatException when the text does not start with a number.
        /// </summary>
        public NamedVersion(string version)
        {
            if (!TryParseParts(version, out this.parts, out string label))
                throw new FormatException("Not a version: " + version);

            this.Label = label;
        }

        private NamedVersion(int[] parts, string label)
        {
            this.parts = parts;
            this.Label = label;
        }

        public int Major => this.parts.Length > 0 ? this.parts[0] : 0;

        public int Minor => this.parts.Length > 1 ? this.parts[1] : 0;

        public int Patch => this.parts.Length > 2 ? this.parts[2] : 0;

        /// <summary>
        /// The text after the first '-', or null.
        /// </summary>
        public string Label { get; private set; }

        public static bool TryParse(string version, out NamedVersion result)
        {
            if (TryParseParts(version, out int[] parts, out string label))
            {
                result = new NamedVersion(parts, label);
                return true;
            }

            result = null;
            return false;
        }

        private static bool TryParseParts(string version, out int[] parts, out string label)
        {
            parts = null;
            label = null;
            if (string.IsNullOrWhiteSpace(version))
                return false;

            string text = version.Trim();
            // Only the first dash splits, so "8.5.1-develop-3" gets the label "develop-3"; a
            // trailing dash gives an empty, non-null label.
            int dash = text.IndexOf('-');
            if (dash >= 0)
            {
                label = text.Substring(dash + 1);
                text = text.Substring(0, dash);
            }

            var numbers = new List<int>();
            foreach (string part in text.Split('.'))
            {
                // NumberStyles.None rejects signs, spaces and empty parts. Parsing stops at the
                // first such part and keeps the numbers before it, so "8.x.3" yields just 8, while
                // "x.1" fails.
                if (!int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out int number))
                    break;
                numbers.Add(number);
            }

            if (numbers.Count == 0)
                return false;

            parts = numbers.ToArray();
            return true;
        }

        public int CompareTo(NamedVersion other)
        {
            if (other is null)
                return 1;

            int length = Math.Max(this.parts.Length, other.parts.Length);
            for (int i = 0; i < length; i++)
            {
                int mine = i < this.parts.Length ? this.parts[i] : 0;
                int theirs = i < other.parts.Length ? other.parts[i] : 0;
                if (mine != theirs)
                    return mine.CompareTo(theirs);
            }

            // With equal numbers, a null label ranks above a label. Two plain versions give 1-1=0,
            // a plain version against a labelled one gives 1, and the reverse gives -1. Two labels
            // then compare ordinally, so "develop.10" sorts before "develop.9".
            if (this.Label == null || other.Label == null)
                return (this.Label == null ? 1 : 0) - (other.Label == null ? 1 : 0);

            return string.CompareOrdinal(this.Label, other.Label);
        }

        int IComparable.CompareTo(object obj)
        {
            // Any argument that is not a NamedVersion becomes null, which CompareTo ranks below
            // this version.
            return this.CompareTo(obj as NamedVersion);
        }

        public override bool Equals(object obj)
        {
            return obj is NamedVersion other && this.CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Reversing and then skipping zeros drops trailing zeros, so [8,12,0] and [8,12] hash
            // the same, as Equals requires.
            return this.parts.Reverse().SkipWhile(p => p == 0).Aggregate(17, (hash, p) => hash * 31 + p);
        }

        public static bool operator <(NamedVersion left, NamedVersion right) => Compare(left, right) < 0;

        public static bool operator >(NamedVersion left, NamedVersion right) => Compare(left, right) > 0;

        public static bool operator <=(NamedVersion left, NamedVersion right) => Compare(left, right) <= 0;

        public static bool operator >=(NamedVersion left, NamedVersion right) => Compare(left, right) >= 0;

        private static int Compare(NamedVersion left, NamedVersion right)
        {
            // A null left operand sorts below any version and equals another null, consistent with
            // CompareTo returning 1 for a null argument.
            if (left is null)
                return right is null ? 0 : -1;
            return left.CompareTo(right);
        }

        /// <summary>
        /// The first fieldCount numbers, e.g. "8.12" for 2; missing ones are written as 0.
        /// </summary>
        public string ToString(int fieldCount)
        {
            // A fieldCount of 0 gives an empty string, and parts beyond fieldCount are dropped, so
            // "2.3.11147" with 2 gives "2.3".
            return string.Join(".", Enumerable.Range(0, fieldCount).Select(i => i < this.parts.Length ? this.parts[i] : 0));
        }

        public override string ToString()
        {
            // Writes every stored part, so fully numeric text round-trips, while trailing parts
            // that parsing skipped are lost.
            string text = string.Join(".", this.parts);
            return this.Label == null ? text : text + "-" + this.Label;
        }
    }
}
