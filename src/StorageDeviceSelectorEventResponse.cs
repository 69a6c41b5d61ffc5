/*
 * Names three responses to a storage device selector event: None, Prompt or Force.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using TheCollector;

namespace TheCollector
{
    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force,
    }
}
