/*
 * Wraps an ImageInstance for display. FileName falls back to "(No Name)" and Dimensions to an
 * empty string when there is no instance, and Thumbnail shows the image_16x16 resource until a
 * thumbnail exists. GenerateImage builds a thumbnail only when none is stored, while
 * RegenerateThumbnail always rebuilds it. Both scale the image to fit 100 by 100 through
 * ResizeImagePreserveAspect, which also writes the image's size text into DimensionDescription.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using IxtaTix.ObjectModel.Framework;
using Resources = IxtaTix.Core.WindowsClient.Properties.Resources;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// Convenient data structure to hold the image and a filename
    /// </summary>
    public class PictureInfo
    {
        public ImageInstance ImageInstance { get; set; }

        public string FileName
        {
            get 
            {
                if (this.ImageInstance != null && !String.IsNullOrEmpty(this.ImageInstance.ImageTitle))
                    return this.ImageInstance.ImageTitle;
                else
                    return "(No Name)";
            }
            set
            {
                // Setting FileName while ImageInstance is null does nothing.
                if (this.ImageInstance != null)
                    this.ImageInstance.ImageTitle= value;
            }
        }

        public string Dimensions
        {
            get
            {
                // DimensionDescription is filled in as "W x H" by ResizeImagePreserveAspect when
                // it builds a thumbnail.
                if (this.ImageInstance != null)
                    return this.ImageInstance.DimensionDescription;
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// When this is false, Thumbnail still returns an image, the image_16x16 resource.
        /// </summary>
        public bool ThumbnailGenerated => this.ImageInstance.Thumbnail != null;

        public Image Thumbnail
        {
            get
            {
                if (this.ImageInstance.Thumbnail != null)
                    return this.ImageInstance.Thumbnail;
                else
                    return Resources.image_16x16;
            }
        }

        public void GenerateImage()
        {
            if (this.ImageInstance.Thumbnail == null)
            {
                this.ImageInstance.Thumbnail = PictureInfo.ResizeImagePreserveAspect(ImageInstance, 100, 100);
            }
        }

        public void RegenerateThumbnail()
        {
            this.ImageInstance.Thumbnail = PictureInfo.ResizeImagePreserveAspect(ImageInstance, 100, 100);
        }

        private static bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Scales by the smaller of the two ratios so the result fits inside width by height
        /// without distortion. For example, a 400x200 image into 100x100 gives ratios 0.25 and 0.5,
        /// so percent is 0.25 and the result is 100x50.
        /// </summary>
        public static Image ResizeImagePreserveAspect(ImageInstance imageToProcess, int width, int height)
        {
            Size desiredSize = new Size(width, height);

            try
            {
                //if this image is not there, then it is a bug
                if (imageToProcess.Image == null)
                {
                    return Resources.image_16x16;
                }

                // The work is done on the result of CloneImage, which is disposed when the block
                // ends, rather than on Image itself.
                using (var multiUseImage = imageToProcess.CloneImage() as Bitmap)
                {
                    int originalWidth = multiUseImage.Width;
                    int originalHeight = multiUseImage.Height;
                    // The size text is taken before scaling, so it describes the full image, for
                    // example "400 x 200".
                    imageToProcess.DimensionDescription = $"{multiUseImage.Width} x {multiUseImage.Height}";

                    float percentWidth = 0;
                    float percentHeight = 0;
                    float percent = 0;

                    percentWidth = desiredSize.Width / (float)originalWidth;
                    percentHeight = desiredSize.Height / (float)originalHeight;

                    if (percentHeight < percentWidth)
                        percent = percentHeight;
                    else
                        percent = percentWidth;


                    // The casts to int truncate any fractional pixels toward zero.
                    int newWidth = (int)(originalWidth * percent);
                    int newHeight = (int)(originalHeight * percent);

                    //If the image is smaller than the thumbnail area then return the original size
                    if (originalHeight < height && originalWidth < width)
                    {
                        newHeight = originalHeight;
                        newWidth = originalWidth;
                    }

                    // The returned bitmap outlives the clone's using block. ProcessTransformations
                    // receives it with the instance's Color and OptimizeImageForDisplay values
                    // before it is handed to the caller.
                    var bitmap = multiUseImage.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero) as Bitmap;

                    ImageInstance.ProcessTransformations(bitmap, imageToProcess.Color, imageToProcess.OptimizeImageForDisplay);
                    return bitmap;
                }
            }
            catch
            {
                // Any exception, including one from a clone that is not a Bitmap and so comes back
                // null, yields the image_16x16 resource instead of a thumbnail.
                return Resources.image_16x16;
            }

        }
    }
}
