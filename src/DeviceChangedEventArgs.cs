using System;

namespace Cepheus
{
    /// <summary>
    /// Event arguments for WM_DEVICECHANGE message
    /// </summary>
    public class DeviceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Which of the five WM_DEVICECHANGE actions this event reports; any of them may be set,
        /// including the query and pending steps that come before a removal is final.
        /// </summary>
        public DeviceChangedAction DeviceChangedAction { get; set; }
        /// <summary>
        /// Drive letter of the volume the change concerns, kept as a string; nothing in this class
        /// checks its format or fills it, so the raiser decides what it holds.
        /// </summary>
        public String VolumeLetter { get; set; }
        /// <summary>
        /// Serial of the same volume, also a plain string; it can tell two media apart that arrive
        /// under one letter, since letters can be reused after a removal.
        /// </summary>
        public String VolumeSerial { get; set; }
    }

    /// <summary>
    /// WM_DEVICECHANGE functions/actions
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/windows/desktop/aa363480.aspx</remarks>
    /// <remarks>http://msdn.microsoft.com/en-us/library/windows/desktop/aa363211.aspx</remarks>
    /// <remarks>http://msdn.microsoft.com/en-us/library/windows/desktop/aa363208.aspx</remarks>
    public enum DeviceChangedAction
    {
        /// <summary>
        /// DBT_DEVICEQUERYREMOVE
        /// An application has been requested permission to remove a device.
        /// The dwData parameter contains a pointer to a structure that identifies the device.
        /// An application can request permission to remove a device by returning
        /// TRUE to this message and can deny permission by returning FALSE.
        /// This message is sent only to applications that registered to receive it.
        /// When processing this message, an application may open the device to prevent 
        /// removal or perform any operations it wishes and return TRUE or FALSE as appropriate.
        /// After returning FALSE, subsequent behavior depends on the specific device or oper-
        /// ating system and cannot be documented generically.
        /// If permission to remove the device is granted, the system sends a DBT_DEVICEREMOVEPENDING or
        /// DBT_DEVICEREMOVECOMPLETE message to all other applications registered to receive such messages.
        /// If permission to remove the device is denied, the system sends a DBT_DEVICEQUERYREMOVEFAILED message to all applications.
        /// If the user or calling application closes one or more open handles to the named device, 
        /// a DBT_DEVICEQUERYREMOVEFAILED message is sent to indicate that the device was not actually removed.
        /// </summary>
        DBT_DEVICEQUERYREMOVE,

        /// <summary>
        /// DBT_DEVICEQUERYREMOVEFAILED
        /// The request to remove a device has been canceled.
        /// This message is sent either after sending DBT_DEVICEQUERYREMOVE or if the user 
        /// or calling application closes one or more open handles to the named device after a DBT_DEVICEQUERYREMOVE.
        /// This message is sent only to applications that registered to receive it, or,
        /// in the case of message targeted to window, to all applications.
        /// </summary>
        DBT_DEVICEQUERYREMOVEFAILED,

        /// <summary>
        /// DBT_DEVICEREMOVEPENDING
        /// A device is about to be removed. If no handles other than one to the application 
        /// have been opened, access to the device is blocked while the application responds to this message.
        /// The dwData parameter points to a structure that identifies the device. Resources cannot be removed by an application.
        /// This message is sent only to the applications that registered to receive it and then only when the request is granted.
        /// </summary>
        DBT_DEVICEREMOVEPENDING,

        /// <summary>
        /// DBT_DEVICEREMOVECOMPLETE
        /// A device or piece of media has been removed. This message is broadcast to all applications.
        /// The application should examine the dwData parameter to determine whether the notification pertains to a device or a piece of media.
        /// </summary>
        DBT_DEVICEREMOVECOMPLETE,

        /// <summary>
        /// DBT_DEVICEARRIVAL
        /// A device has been inserted and is now available. This message is broadcast to all applications. 
        /// The application should examine the dwData parameter to determine whether the notification pertains to a device or a piece of media.
        /// </summary>
        DBT_DEVICEARRIVAL,
    }
}
