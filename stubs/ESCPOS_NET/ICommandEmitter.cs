// Stands in for ESCPOS_NET's ICommandEmitter (ESC/POS printer library, not served here): the commands 007's printing code calls.
namespace ESCPOS_NET.Emitters
{
    public interface ICommandEmitter
    {
        /// <summary>The text followed by a line feed.</summary>
        byte[] PrintLine(string line);
        /// <summary>ESC @: clears the print buffer and resets the printer's modes.</summary>
        byte[] Initialize();
        /// <summary>ESC = 1: selects the printer as the receiver of data.</summary>
        byte[] Enable();
    }
}
