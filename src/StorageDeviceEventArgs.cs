/*
 * Event argument types for storage device selection: one carries a
 * StorageDeviceSelectorEventResponse value, the other a flag saying whether to prompt for a
 * device.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace TheCollector
{
    #region StorageDeviceSelector
    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }

        public StorageDeviceEventArgs()
            : base()
        {
        }
    }

    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice { get; set; }

        public StorageDevicePromptEventArgs()
        {

        }
    }
    #endregion
}
