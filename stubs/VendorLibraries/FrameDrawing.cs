// Drawing shared by the video stand-ins (UserEvAPI, AxWebMedia): renders one frame of a stream as a bitmap.
using System;
using System.Drawing;
using System.Globalization;

namespace VendorLibraries
{
    /// <summary>
    /// Renders a frame: a dark picture of the given size carrying the source and the frame time (UTC).
    /// </summary>
    internal static class FrameDrawing
    {
        /// <summary>Frame time format of the vendor libraries (UTC).</summary>
        public const string TimeFormat = "yyyy/MM/dd HH:mm:ss:fff";

        /// <summary>Formats a frame time as the vendor libraries report it.</summary>
        public static string Format(DateTime frameTime)
        {
            return frameTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Draws the frame at the given size; with a zoom region, that region is enlarged to the full size.</summary>
        public static Bitmap Draw(Size size, string source, DateTime frameTime, Rectangle? zoom)
        {
            Bitmap frame = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(frame))
            {
                Paint(g, new Rectangle(Point.Empty, frame.Size), source, frameTime);
            }
            if (zoom == null)
            {
                return frame;
            }
            Bitmap zoomed = new Bitmap(frame.Width, frame.Height);
            using (Graphics g = Graphics.FromImage(zoomed))
            {
                g.DrawImage(frame, new Rectangle(Point.Empty, zoomed.Size), zoom.Value, GraphicsUnit.Pixel);
            }
            frame.Dispose();
            return zoomed;
        }

        /// <summary>Paints the frame into the given area.</summary>
        public static void Paint(Graphics g, Rectangle area, string source, DateTime frameTime)
        {
            g.FillRectangle(Brushes.DimGray, area);
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
            {
                g.DrawString(source + "\n" + Format(frameTime) + " UTC", font, Brushes.White, area.X + 4, area.Y + 4);
            }
        }
    }
}
