/*
 * Runs DwmThumbnailHelper against real borderless WinForms forms on an X server, covering the size
 * query, thumbnail registration and unregistration, and opacity updates. What was kept for a
 * thumbnail is read back through StubGetThumbnailProperties. Window leaks are detected by counting
 * the children of the X root window through libX11.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace Cepheus.Tests
{
    /// <summary>
    /// DwmThumbnailHelper on real forms, answered by the stand-in in stubs/
    /// </summary>
    public class DwmThumbnailHelperTests
    {
        /// <summary>
        /// Reads back what the stand-in keeps for a thumbnail
        /// </summary>
        [DllImport("dwmapi.dll")]
        private static extern int StubGetThumbnailProperties(IntPtr thumb, out DwmAPI.DWM_THUMBNAIL_PROPERTIES props);

        /// <summary>
        /// These libX11 imports are used only by TopLevelWindows.
        /// </summary>
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);
        [DllImport("libX11")]
        private static extern int XFree(IntPtr data);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Counts the windows on the X server's root, where each undisposed form keeps its own
        /// </summary>
        private static uint TopLevelWindows()
        {
            // A zero name opens the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero), root, parent, children;
            uint count;
            // Only the child count is used; the returned child array is freed and the display
            // closed, so each call leaves nothing open.
            XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
            XFree(children);
            XCloseDisplay(display);
            return count;
        }

        /// <summary>
        /// With no border the window is exactly the requested size, which the size assertions
        /// compare against.
        /// </summary>
        private static Form NewForm(int width, int height)
        {
            return new Form { FormBorderStyle = FormBorderStyle.None, Size = new Size(width, height) };
        }

        [Fact]
        public void GetExactThumbnailSize_GivesTheWindowSize()
        {
            using (var source = NewForm(400, 300))
            {
                Assert.True(DwmThumbnailHelper.IsDwmCompositionEnabled());
                Assert.Equal(new Size(400, 300), DwmThumbnailHelper.GetExactThumbnailSize(source.Handle));
                // Each call frees the form it measures with, so calling again leaves no window behind.
                uint windows = TopLevelWindows();
                DwmThumbnailHelper.GetExactThumbnailSize(source.Handle);
                Assert.Equal(windows, TopLevelWindows());
                // A zero handle yields Size.Empty rather than an exception.
                Assert.Equal(Size.Empty, DwmThumbnailHelper.GetExactThumbnailSize(IntPtr.Zero));
                // An id that is no X window takes the stand-in's error path and must not end the process.
                Assert.Equal(Size.Empty, DwmThumbnailHelper.GetExactThumbnailSize(new IntPtr(0x7ffffff0)));
            }
        }

        [Fact]
        public void CreateWindowThumbnail_RegistersUntilUnregistered()
        {
            using (var parent = NewForm(200, 200))
            using (var source = NewForm(320, 240))
            {
                // A zero destination handle makes creation return a zero thumbnail id.
                Assert.Equal(IntPtr.Zero, DwmThumbnailHelper.CreateWindowThumbnail(IntPtr.Zero, source.Handle, parent.Bounds, 255));

                IntPtr thumbnail = DwmThumbnailHelper.CreateWindowThumbnail(parent.Handle, source.Handle, parent.Bounds, 255);
                Assert.NotEqual(IntPtr.Zero, thumbnail);
                // The reported source size is the source form's 320x240, not the destination's
                // size.
                DwmAPI.PSIZE size = DwmThumbnailHelper.GetDwmThumbnailSize(thumbnail);
                Assert.Equal(320, size.x);
                Assert.Equal(240, size.y);

                DwmThumbnailHelper.UnregisterThumbnail(thumbnail);
                // Querying the id after it has been unregistered yields 0x0 rather than the old
                // size.
                size = DwmThumbnailHelper.GetDwmThumbnailSize(thumbnail);
                Assert.Equal(0, size.x);
                Assert.Equal(0, size.y);
            }
        }

        [Fact]
        public void UpdateWindowThumbnail_KeepsDestinationOpacityAndVisibility()
        {
            using (var parent = NewForm(200, 200))
            using (var source = NewForm(320, 240))
            {
                // Rectangle(10, 20, 100, 50) is stored as RECT(10, 20, 110, 70): right is 10 + 100
                // and bottom is 20 + 50.
                IntPtr thumbnail = DwmThumbnailHelper.CreateWindowThumbnail(parent.Handle, source.Handle, new Rectangle(10, 20, 100, 50), 128);
                DwmAPI.DWM_THUMBNAIL_PROPERTIES kept;
                // A return of 0 means the kept properties were found for this id.
                Assert.Equal(0, StubGetThumbnailProperties(thumbnail, out kept));
                Assert.Equal(new Win32APIImports.RECT(10, 20, 110, 70), kept.rcDestination);
                Assert.True(kept.fVisible);
                Assert.Equal(128, kept.opacity);

                // This overload takes no rectangle, so only the opacity changes; the destination
                // set at creation must survive the update.
                DwmThumbnailHelper.UpdateWindowThumbnail(parent.Handle, thumbnail, 64);
                Assert.Equal(0, StubGetThumbnailProperties(thumbnail, out kept));
                Assert.Equal(new Win32APIImports.RECT(10, 20, 110, 70), kept.rcDestination);
                Assert.Equal(64, kept.opacity);
                // Unregistered before the using blocks dispose both forms.
                DwmThumbnailHelper.UnregisterThumbnail(thumbnail);
            }
        }
    }
}
