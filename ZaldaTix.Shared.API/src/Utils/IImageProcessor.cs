/*
 * Declares an asynchronous resize of image bytes to a target maximum width.
 */
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Utils
{
    public interface IImageProcessor
    {
        Task<byte[]> Resize(byte[] source, int targetMaxWidth);
    }
}
