/*
 * Serves an image stored as a local file to the viewer. The bitmap is decoded from the file's
 * path, and the format used for saving is picked from how that path ends. A save writes the
 * encoded bytes over the same file and flags the file record for upload. The static IsSupported
 * checks let callers decide beforehand whether a file's extension is one of the five handled image
 * types.
 */
using System;
using SkiaSharp;
using SelriVex.Control;

namespace Elnevik.UI.SKViewer
{
    public class EcmFileInfoImageViewerSource : ImageViewerSource
    {
        private EcmClientFileInfo File;

        public EcmFileInfoImageViewerSource(EcmClientFileInfo file)
        {
            File = file;
        }

        public override SKEncodedImageFormat Format
        {
            get
            {
                // Matches the bare suffix case-insensitively with the current culture, so
                // "photo.JPG" gives Jpeg; a path ending in none of the listed suffixes also falls
                // back to Jpeg.
                if (File.AbsolutePath.EndsWith("jpg", StringComparison.CurrentCultureIgnoreCase) || File.AbsolutePath.EndsWith("jpeg", StringComparison.CurrentCultureIgnoreCase)) {
                    return SKEncodedImageFormat.Jpeg;
                } else if(File.AbsolutePath.EndsWith("png", StringComparison.CurrentCultureIgnoreCase)) {
                    return SKEncodedImageFormat.Png;
                } else if(File.AbsolutePath.EndsWith("gif", StringComparison.CurrentCultureIgnoreCase)) {
                    return SKEncodedImageFormat.Gif;
                } else if(File.AbsolutePath.EndsWith("bmp", StringComparison.CurrentCultureIgnoreCase)) {
                    return SKEncodedImageFormat.Bmp;
                } else {
                    return SKEncodedImageFormat.Jpeg;
                }
            }
        }

        /// <summary>
        /// Overwrites the file in place with the encoded bytes and marks it for upload: changed,
        /// needing a commit, with its new size. A stored record (Id set) is updated at once.
        /// </summary>
        public override void SaveBack(SKData data) {
            // The bytes are copied out here because the base SaveBack disposes the data as soon as
            // this call returns.
            var bytes = data.ToArray();
            System.IO.File.WriteAllBytes(File.AbsolutePath, bytes);
            File.size = bytes.Length;
            File.changed = true;
            File.NeedsCommit = true;
            if (File.Id != 0)
            {
                File.Update();
            }
        }

        protected override SKBitmap CacheBitmap()
        {
            // A null result from Decode is treated by the base class as an invalid source.
            return SKBitmap.Decode(File.AbsolutePath);
        }

        public static bool IsSupported(EcmClientFileInfo fileInfo) {
            // Null file info passes a null extension, which the overload below answers with false.
            return IsSupported(fileInfo?.Extension);
        }

        public static bool IsSupported(string extension) {
            // The extension is compared whole, so it must be given without a leading dot: ".jpg"
            // matches none of jpg, jpeg, png, gif or bmp.
            if (extension == null) return false;

            if (extension.Equals("jpg", StringComparison.CurrentCultureIgnoreCase)) {
                return true;
            } else if (extension.Equals("jpeg", StringComparison.CurrentCultureIgnoreCase)) {
                return true;
            } else if (extension.Equals("png", StringComparison.CurrentCultureIgnoreCase)) {
                return true;
            } else if (extension.Equals("gif", StringComparison.CurrentCultureIgnoreCase)) {
                return true;
            } else if (extension.Equals("bmp", StringComparison.CurrentCultureIgnoreCase)) {
                return true;
            } else {
                return false;
            }
        }

    }
}
