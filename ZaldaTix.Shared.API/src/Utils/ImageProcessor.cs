/*
 * Shrinks images wider than a limit and logs failures through the log service.
 */
using ZaldaTix.Shared.Logging;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Utils
{
    public class ImageProcessor : IImageProcessor
    {
        private ILogService log;
        public ImageProcessor(ILogService logService)
        {
            this.log = logService;
        }
        public async Task<byte[]> Resize(byte[] source, int targetMaxWidth)
        {
            try
            {
                using (var image = SixLabors.ImageSharp.Image.Load(source))
                {
                    if (image.Width > targetMaxWidth)
                    {
                        // A height of 0 keeps the aspect ratio, so a 2000 by 1000 image with limit
                        // 800 becomes 800 by 400; the result is always saved as JPEG.
                        image.Mutate(im => im.Resize(targetMaxWidth, 0));
                        using (MemoryStream ms = new MemoryStream())
                        {
                            await image.SaveAsJpegAsync(ms);
                            return ms.ToArray();
                        }
                    }
                    // Images at or under the limit come back as the original bytes in their
                    // original format.
                    return source;
                }
            }
            catch (Exception ex)
            {
                await log.WriteApiError("ImageProcessor", ex);
                // Unreadable input yields an empty array rather than an exception.
                return new byte[] { };
            }
        }
    }
}
