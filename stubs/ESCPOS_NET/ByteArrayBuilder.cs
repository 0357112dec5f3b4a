// Stands in for ESCPOS_NET's ByteArrayBuilder (ESC/POS printer library, not served here): collects command bytes in order.
using System.Collections.Generic;

namespace ESCPOS_NET.Utilities
{
    public class ByteArrayBuilder
    {
        private readonly List<byte> _bytes = new List<byte>();

        public ByteArrayBuilder Append(byte[] bytes)
        {
            _bytes.AddRange(bytes);
            return this;
        }

        public byte[] ToArray()
        {
            return _bytes.ToArray();
        }
    }
}
