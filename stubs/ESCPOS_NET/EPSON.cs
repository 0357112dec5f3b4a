// Stands in for ESCPOS_NET's EPSON emitter (ESC/POS printer library, not served here): Epson ESC/POS command bytes.
using System.Text;
using ESCPOS_NET.Utilities;

namespace ESCPOS_NET.Emitters
{
    public class EPSON : ICommandEmitter
    {
        private const byte Esc = 0x1B;
        private const byte LineFeed = 0x0A;

        public byte[] PrintLine(string line)
        {
            // Line breaks inside the text are dropped so that each call prints exactly one line.
            var text = (line ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            return ByteSplicer.Combine(Encoding.ASCII.GetBytes(text), new[] { LineFeed });
        }

        public byte[] Initialize()
        {
            return new byte[] { Esc, (byte)'@' };
        }

        public byte[] Enable()
        {
            return new byte[] { Esc, (byte)'=', 1 };
        }
    }
}
