// Stands in for ESCPOS_NET's ByteSplicer (ESC/POS printer library, not served here): joins command byte arrays.
using System.Linq;

namespace ESCPOS_NET.Utilities
{
    public static class ByteSplicer
    {
        public static byte[] Combine(params byte[][] byteArrays)
        {
            return byteArrays.Where(b => b != null).SelectMany(b => b).ToArray();
        }
    }
}
