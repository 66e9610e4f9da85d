using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cepheus
{
    /// <summary>
    /// Bring up dwm API
    /// </summary>
    internal static class DwmThumbnailHelper
    {
        /// <summary>
        /// Gets the current exact thumbnail size of given window
        /// </summary>
        /// <param name="sourceWindow">The source process window</param>
        /// <returns>Thumbnail size</returns>
        /// <remarks>It will create a window dwm thumbnail because without it DwmQueryThumbnailSourceSize API returns {0,0} size</remarks>
        public static Size GetExactThumbnailSize(IntPtr sourceWindow)
        {
            // The form is never shown; only its handle matters, because DWM needs a live
            // destination window before it will register a thumbnail and report a source size.
            var dummyForm = new Form();
            // Opacity 255 is fully opaque; the value does not change the size that comes back, it
            // only has to be valid for the register-and-update step.
            var createdThumbnail = CreateWindowThumbnail(dummyForm.Handle, sourceWindow, dummyForm.Bounds, 255);
            // Reads the size while the thumbnail is still registered; asking after unregistering
            // would give {0,0} as the remarks above describe.
            DwmAPI.PSIZE dwmSize = GetDwmThumbnailSize(createdThumbnail);
            // Frees the thumbnail, then the dummy form and its window handle, so each call leaves
            // neither a registration nor a window behind.
            UnregisterThumbnail(createdThumbnail);
            dummyForm.Dispose();

            // If composition is off or registration failed, both fields stay zero, so callers get
            // an empty Size rather than an exception.
            return new Size(dwmSize.x, dwmSize.y);
        }

        /// <summary>
        /// Gets the dwm thumbnail size
        /// </summary>
        /// <param name="thumbnailHandle">The thumbnail handle</param>
        /// <returns>Returned size</returns>
        /// <remarks>This method will be useless without a registered dwm thumbnail</remarks>
        public static DwmAPI.PSIZE GetDwmThumbnailSize(IntPtr thumbnailHandle)
        {
            DwmAPI.PSIZE sz = new DwmAPI.PSIZE();
            // A zero handle or disabled composition skips the query, leaving sz at its default of
            // zero width and height.
            if (IsDwmCompositionEnabled() && thumbnailHandle != IntPtr.Zero)
            {
                try
                {
                    // Any failure is swallowed, so a partly filled or zero size is returned with
                    // no sign of error.
                    DwmAPI.DwmQueryThumbnailSourceSize(thumbnailHandle, out sz);
                }
                catch { }
            }

            return sz;
        }

        /// <summary>
        /// Registers a new dwm thumbnail
        /// </summary>
        /// <param name="parentWindow">The parent window which will be a parent of the thumbnail</param>
        /// <param name="sourceWindow">The source window which will base for the thumbnail</param>
        /// <param name="bounds">The thumbnail bounds</param>
        /// <param name="opacity">The thumbnail opacity</param>
        /// <returns>Registered thumbnail</returns>
        public static IntPtr CreateWindowThumbnail(IntPtr parentWindow, IntPtr sourceWindow, Rectangle bounds, byte opacity)
        {
            IntPtr thumbnail = IntPtr.Zero;
            // Each check returns IntPtr.Zero when it fails, so a zero result means composition was
            // off, a window was invalid, or registration failed.
            if (IsDwmCompositionEnabled())
            {
                if (parentWindow != IntPtr.Zero)
                {
                    if (sourceWindow != IntPtr.Zero && Win32APIImports.IsWindow(sourceWindow))
                    {
                        if (Win32APIImports.IsWindow(parentWindow))
                        {
                            try
                            {
                                // A result of 0 means success; on any other code the handle is
                                // returned as DWM set it, without being passed to the update call.
                                int result = DwmAPI.DwmRegisterThumbnail(parentWindow, sourceWindow, out thumbnail);
                                if (result == 0)
                                {
                                    // The source window, not the parent, is passed as the window
                                    // argument here; the update method uses it only for its
                                    // IsWindow check.
                                    UpdateWindowThumbnail(sourceWindow, thumbnail, bounds, opacity);
                                }

                            }
                            catch { }
                        }
                    }
                }
            }

            return thumbnail;
        }

        /// <summary>
        /// Updates a registered dwm thumbnail
        /// </summary>
        /// <param name="parentWindow">A parent window of the thumbnail</param>
        /// <param name="thumbnail">A registered thumbnail</param>
        /// <param name="bounds">The thumbnail bounds</param>
        /// <param name="opacity">The thumbnail opacity</param>
        public static void UpdateWindowThumbnail(IntPtr parentWindow, IntPtr thumbnail, Rectangle bounds, byte opacity)
        {
            if (IsDwmCompositionEnabled())
            {
                if (thumbnail != IntPtr.Zero)
                {
                    if (Win32APIImports.IsWindow(parentWindow))
                    {
                        try
                        {
                            DwmAPI.DWM_THUMBNAIL_PROPERTIES properties = new DwmAPI.DWM_THUMBNAIL_PROPERTIES();
                            // The three flags tell DWM which fields to apply; fields without a
                            // flag are ignored, so the source rectangle stays at the whole window.
                            properties.dwFlags = DwmAPI.DWM_TNP_VISIBLE | DwmAPI.DWM_TNP_OPACITY | DwmAPI.DWM_TNP_RECTDESTINATION;
                            properties.opacity = opacity;
                            properties.fVisible = true;
                            // RECT takes right and bottom edges, not width and height; bounds at
                            // (10,20) sized 100x50 become (10,20,110,70).
                            properties.rcDestination = new Win32APIImports.RECT(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);

                            DwmAPI.DwmUpdateThumbnailProperties(thumbnail, ref properties);
                        }
                        catch { }
                    }
                }
            }
        }

        public static void UpdateWindowThumbnail(IntPtr parentWindow, IntPtr thumbnail, byte opacity)
        {
            if (IsDwmCompositionEnabled())
            {
                if (thumbnail != IntPtr.Zero)
                {
                    if (Win32APIImports.IsWindow(parentWindow))
                    {
                        try
                        {
                            DwmAPI.DWM_THUMBNAIL_PROPERTIES properties = new DwmAPI.DWM_THUMBNAIL_PROPERTIES();
                            // Leaves out the destination flag so only visibility and opacity
                            // change and the thumbnail keeps its last placement, for example while
                            // fading.
                            properties.dwFlags = DwmAPI.DWM_TNP_VISIBLE | DwmAPI.DWM_TNP_OPACITY;
                            properties.opacity = opacity;
                            properties.fVisible = true;

                            DwmAPI.DwmUpdateThumbnailProperties(thumbnail, ref properties);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters (free) a registered thumbnail
        /// </summary>
        /// <param name="thumbnail">A registered thumbnail which will be unregistered</param>
        public static void UnregisterThumbnail(IntPtr thumbnail)
        {
            if (IsDwmCompositionEnabled())
            {
                if (thumbnail != IntPtr.Zero)
                {
                    try
                    {
                        DwmAPI.DwmUnregisterThumbnail(thumbnail);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Indicates whether the Desktop Window Manager (DWM) composition is enabled.
        /// </summary>
        /// <returns>True if composition is enabled, otherwise False.</returns> 
        /// <remarks>Composition is always enabled on Windows 8 and later.</remarks>
        public static bool IsDwmCompositionEnabled()
        {
            bool composition = false;
            // If the call fails, composition keeps its false start value, so every helper here
            // then skips its DWM work.
            DwmAPI.DwmIsCompositionEnabled(ref composition);
            return composition;
        }
    }
}
