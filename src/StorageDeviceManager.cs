/*
 * Game component that asks the player for a storage device and watches it. PromptForDevice shows
 * the device selector on the next Update; the chosen device is kept in Device. A cancelled choice
 * raises DeviceSelectorCanceled, and a device that stops being connected raises
 * DeviceDisconnected. The handlers set the EventResponse of the event arguments: Prompt or Force
 * shows the selector again, None leaves it there.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace TheCollector
{
    public class StorageDeviceManager : GameComponent
    {
        #region Fields

        bool showSelector = false;
        /// <summary>
        /// Set while the chosen device is connected, so a disconnect is raised once.
        /// </summary>
        bool deviceConnected = false;

        #endregion

        #region Properties and Events

        /// <summary>
        /// The chosen device; null until the selector has returned one.
        /// </summary>
        public StorageDevice Device
        {
            get;
            private set;
        }

        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        #endregion

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Shows the storage device selector on the next Update.
        /// </summary>
        public void PromptForDevice()
        {
            showSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (showSelector)
            {
                showSelector = false;
                StorageDevice device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));

                if (device == null)
                {
                    Respond(DeviceSelectorCanceled);
                }
                else
                {
                    Device = device;
                    deviceConnected = true;
                }
            }
            else if (deviceConnected && !Device.IsConnected)
            {
                deviceConnected = false;
                Respond(DeviceDisconnected);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Raises the event and prompts again when a handler asks for it.
        /// </summary>
        void Respond(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (handler != null)
            {
                handler(this, args);
            }

            if (args.EventResponse == StorageDeviceSelectorEventResponse.Prompt ||
                args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                PromptForDevice();
            }
        }
    }
}
