using System;
using System.Threading.Tasks;

namespace Utility.Sound
{
    public static class Beep
    {
        /// <summary>
        /// Beeps on another thread, so the scan goes on without waiting for the sound.
        /// </summary>
        public static void AssincronoBeep(TypeSound tipo)
        {
            Task.Run(() => Console.Beep(tipo == TypeSound.Normal ? 2000 : 3000, 150));
        }
    }
}
