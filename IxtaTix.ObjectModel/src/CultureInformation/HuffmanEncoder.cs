using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.CultureInformation
{
    /// <summary>
    /// Canonical Huffman coding of the configuration's strings for the device. The code is built
    /// from the byte counts of all strings; the device rebuilds it from the 256 code lengths in
    /// GetEncoderData (one byte each, 0 for an unused byte value). Codes are assigned in order of
    /// length, then byte value, and written most significant bit first; each encoded string is
    /// padded with zero bits to a whole byte.
    /// </summary>
    public class HuffmanEncoder
    {
        private const int MaxCodeLength = 24;
        private readonly byte[] codeLengths = new byte[256];
        private readonly uint[] codes = new uint[256];

        private HuffmanEncoder()
        {
        }

        public static HuffmanEncoder CreateFromSourceData(byte[] sourceData)
        {
            if (sourceData == null)
                throw new ArgumentNullException(nameof(sourceData));

            var counts = new long[256];
            foreach (byte value in sourceData)
                counts[value]++;

            var encoder = new HuffmanEncoder();
            encoder.BuildLengths(counts);
            encoder.AssignCodes();
            return encoder;
        }

        private void BuildLengths(long[] counts)
        {
            var used = Enumerable.Range(0, 256).Where(i => counts[i] > 0).ToList();
            if (used.Count == 0)
                return;

            if (used.Count == 1)
            {
                this.codeLengths[used[0]] = 1;
                return;
            }

            // Nodes: leaves 0..255, inner nodes after; the queue holds (weight, order, node).
            var parent = new Dictionary<int, int>();
            var queue = new SortedSet<(long Weight, int Order, int Node)>();
            int order = 0;
            foreach (int value in used)
                queue.Add((counts[value], order++, value));

            int next = 256;
            while (queue.Count > 1)
            {
                var first = queue.Min;
                queue.Remove(first);
                var second = queue.Min;
                queue.Remove(second);
                parent[first.Node] = next;
                parent[second.Node] = next;
                queue.Add((first.Weight + second.Weight, order++, next));
                next++;
            }

            foreach (int value in used)
            {
                int depth = 0;
                for (int node = value; parent.TryGetValue(node, out int up); node = up)
                    depth++;

                this.codeLengths[value] = (byte)Math.Min(depth, MaxCodeLength);
            }
        }

        private void AssignCodes()
        {
            uint code = 0;
            int previousLength = 0;
            foreach (int value in Enumerable.Range(0, 256).Where(i => this.codeLengths[i] > 0).OrderBy(i => this.codeLengths[i]).ThenBy(i => i))
            {
                code <<= this.codeLengths[value] - previousLength;
                previousLength = this.codeLengths[value];
                this.codes[value] = code++;
            }
        }

        /// <summary>
        /// The 256 code lengths the device needs to decode.
        /// </summary>
        public byte[] GetEncoderData()
        {
            return (byte[])this.codeLengths.Clone();
        }

        public byte[] Encode(byte[] data)
        {
            var output = new List<byte>();
            int current = 0;
            int bits = 0;
            foreach (byte value in data)
            {
                int length = this.codeLengths[value];
                if (length == 0)
                    throw new ArgumentException("The byte " + value + " was not in the source data.", nameof(data));

                for (int bit = length - 1; bit >= 0; bit--)
                {
                    current = (current << 1) | (int)((this.codes[value] >> bit) & 1);
                    if (++bits == 8)
                    {
                        output.Add((byte)current);
                        current = 0;
                        bits = 0;
                    }
                }
            }

            if (bits > 0)
                output.Add((byte)(current << (8 - bits)));

            return output.ToArray();
        }
    }
}
