/*
 * Rotates an image by the given orientation and returns it re-encoded as PNG in a new stream
 * positioned at 0. The input stream is disposed, so callers must use the returned one. Any
 * orientation other than 90, 180 or 270 leaves the pixels unrotated but still converts the image
 * to PNG.
 */
using Ahsoka.Services;
using LayerManager = Ahsoka.Services.LayerManager;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

namespace Ahsoka.Installer.Components
{
    internal static class ImageUtility
    {
        public static MemoryStream RotateImage(
            LayerManager.Orientation orientation,
            MemoryStream data)
        {
            Image inputImage = Image.Load(data);

            if (orientation == LayerManager.Orientation.Rotate180)
            {
                inputImage.Mutate(x => x.Rotate(180));
            }
            else if (orientation == LayerManager.Orientation.Rotate270)
            {
                inputImage.Mutate(x => x.Rotate(270));
            }
            else if (orientation == LayerManager.Orientation.Rotate90)
            {
                inputImage.Mutate(x => x.Rotate(90));
            }
            data.Dispose();
            data = new MemoryStream();
            inputImage.SaveAsPng(data);
            data.Seek(0, SeekOrigin.Begin);
            return data;
        }
    }
}
