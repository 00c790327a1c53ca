using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using SelriVex.Tools.Logger;
using SkiaSharp;

namespace Elnevik.Tools
{
    /// <summary>
    /// Reads the FontAwesome SVG files that are embedded in this assembly (see
    /// <see cref="FontAwesomeUtils.ToSvgFileName"/>) and turns them into SkiaSharp paths.
    /// </summary>
    public static class SvgUtils
    {
        /// <summary>
        /// Parsed files by file name: the path of all path elements and the viewBox.
        /// </summary>
        private static readonly Dictionary<string, (SKPath Path, SKRect ViewBox)> cache = new Dictionary<string, (SKPath, SKRect)>();

        /// <summary>
        /// Loads an embedded SVG by its short file name, e.g. "bell.svg" as returned by
        /// <see cref="FontAwesomeUtils.ToSvgFileName"/>, and returns the outline of all its path
        /// elements in the coordinates of the file's viewBox. Every call returns a new path, so
        /// the caller may transform it. A file that is not embedded or cannot be read gives an
        /// empty path.
        /// </summary>
        public static SKPath LoadSvg(string fileName)
        {
            return LoadSvg(fileName, out _);
        }

        /// <summary>
        /// As <see cref="LoadSvg(string)"/>, and also gives the viewBox of the file (the path's
        /// bounds when the file has none), which is the frame the icon is designed in.
        /// </summary>
        public static SKPath LoadSvg(string fileName, out SKRect viewBox)
        {
            (SKPath Path, SKRect ViewBox) entry;
            lock (cache)
            {
                if (!cache.TryGetValue(fileName ?? "", out entry))
                {
                    entry = Parse(fileName);
                    cache[fileName ?? ""] = entry;
                }
            }
            viewBox = entry.ViewBox;
            return new SKPath(entry.Path);
        }

        private static (SKPath, SKRect) Parse(string fileName)
        {
            var path = new SKPath();
            var viewBox = SKRect.Empty;
            try
            {
                var resourceName = FontAwesomeUtils.SvgResourcePrefix + fileName;
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        LogError("SVG resource \"" + resourceName + "\" not found.");
                        return (path, viewBox);
                    }
                    var doc = XDocument.Load(stream);
                    var root = doc.Root;
                    foreach (var element in root.DescendantsAndSelf().Where(e => e.Name.LocalName == "path"))
                    {
                        var data = (string)element.Attribute("d");
                        if (string.IsNullOrWhiteSpace(data))
                        {
                            continue;
                        }
                        using (var part = SKPath.ParseSvgPathData(data))
                        {
                            if (part != null)
                            {
                                path.AddPath(part);
                            }
                        }
                    }
                    viewBox = ParseViewBox((string)root.Attribute("viewBox"));
                }
            }
            catch (Exception e)
            {
                LogError("Could not read SVG \"" + fileName + "\": " + e.Message);
            }
            if (viewBox.IsEmpty)
            {
                viewBox = path.Bounds;
            }
            return (path, viewBox);
        }

        /// <summary>
        /// "minX minY width height", separated by blanks or commas; anything else gives an empty
        /// rectangle.
        /// </summary>
        private static SKRect ParseViewBox(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return SKRect.Empty;
            }
            var parts = value.Split(new[] { ' ', ',', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
            {
                return SKRect.Empty;
            }
            var numbers = new float[4];
            for (int i = 0; i < 4; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    return SKRect.Empty;
                }
            }
            if (numbers[2] <= 0 || numbers[3] <= 0)
            {
                return SKRect.Empty;
            }
            return SKRect.Create(numbers[0], numbers[1], numbers[2], numbers[3]);
        }

        private static void LogError(string message)
        {
            try
            {
                Log.Error(LOG_CHANNEL.UI, message);
            }
            catch (Exception)
            {
                // No log file is set up (Log.FileHelper is null); the icon simply stays empty.
            }
        }
    }
}
