/*
 * Picks the beep pitch: Normal plays 2000 Hz, any other value 3000 Hz.
 */
namespace Utility.Sound
{
    public enum TypeSound
    {
        Normal,
        Value2
    }
}
