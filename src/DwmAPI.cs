using System;
using System.Runtime.InteropServices;

namespace Cepheus
{
    /// <summary>
    /// Desktop Window Manager (dwmapi.dll) thumbnail imports
    /// </summary>
    internal static class DwmAPI
    {
        /// <summary>
        /// DWM_TNP_RECTDESTINATION: rcDestination is applied
        /// </summary>
        public const uint DWM_TNP_RECTDESTINATION = 0x00000001;
        /// <summary>
        /// DWM_TNP_OPACITY: opacity is applied
        /// </summary>
        public const uint DWM_TNP_OPACITY = 0x00000004;
        /// <summary>
        /// DWM_TNP_VISIBLE: fVisible is applied
        /// </summary>
        public const uint DWM_TNP_VISIBLE = 0x00000008;

        /// <summary>
        /// The native SIZE structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PSIZE
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// The native DWM_THUMBNAIL_PROPERTIES structure
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DWM_THUMBNAIL_PROPERTIES
        {
            public uint dwFlags;
            public Win32APIImports.RECT rcDestination;
            public Win32APIImports.RECT rcSource;
            public byte opacity;
            public bool fVisible;
            public bool fSourceClientAreaOnly;
        }

        /// <summary>
        /// Registers a thumbnail of the source window inside the destination window
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmRegisterThumbnail(IntPtr hwndDestination, IntPtr hwndSource, out IntPtr phThumbnailId);

        /// <summary>
        /// Frees a registered thumbnail
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmUnregisterThumbnail(IntPtr hThumbnailId);

        /// <summary>
        /// Sets the properties of a registered thumbnail
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmUpdateThumbnailProperties(IntPtr hThumbnailId, ref DWM_THUMBNAIL_PROPERTIES ptnProperties);

        /// <summary>
        /// Gets the source window size of a registered thumbnail
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmQueryThumbnailSourceSize(IntPtr hThumbnail, out PSIZE pSize);

        /// <summary>
        /// Tells whether DWM composition is enabled
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref bool pfEnabled);
    }
}
