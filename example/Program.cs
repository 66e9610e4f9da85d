/*
 * Reads a window handle from the single command-line argument, prints whether composition is
 * enabled and the source window's size, then opens a form that shows a live thumbnail of that
 * window. The Load, Resize and FormClosed handlers share the captured thumbnail variable: it is
 * registered on load, fitted to the client area on each resize, and unregistered on close.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Cepheus.Example
{
    /// <summary>
    /// Shows a live thumbnail of the window whose handle is given on the command line
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Cepheus.Example <window handle, decimal or 0x-hex>");
                return 1;
            }

            string text = args[0];
            // A "0x" prefix, in either case, is stripped and the rest is parsed as hex; otherwise
            // the text is parsed as decimal, so "0x1A2B" and "6699" give the same handle.
            var source = new IntPtr(text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? long.Parse(text.Substring(2), NumberStyles.HexNumber)
                : long.Parse(text));

            Console.WriteLine("composition: " + DwmThumbnailHelper.IsDwmCompositionEnabled());
            Size size = DwmThumbnailHelper.GetExactThumbnailSize(source);
            Console.WriteLine("size: {0}x{1}", size.Width, size.Height);

            var viewer = new Form { Text = "Cepheus thumbnail" };
            // Stays zero until Load assigns it; the Resize and FormClosed lambdas read this same
            // captured variable.
            IntPtr thumbnail = IntPtr.Zero;
            viewer.Load += (sender, e) =>
            {
                thumbnail = DwmThumbnailHelper.CreateWindowThumbnail(viewer.Handle, source, viewer.ClientRectangle, 255);
                Console.WriteLine("thumbnail: " + thumbnail);
            };
            viewer.Resize += (sender, e) => DwmThumbnailHelper.UpdateWindowThumbnail(viewer.Handle, thumbnail, viewer.ClientRectangle, 255);
            viewer.FormClosed += (sender, e) => DwmThumbnailHelper.UnregisterThumbnail(thumbnail);
            Application.Run(viewer);
            return 0;
        }
    }
}
