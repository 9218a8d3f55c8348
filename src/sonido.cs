/*
 * Wraps the winmm PlaySound function so the program can play a sound file given by name.
 */
using System;
using System.Runtime.InteropServices;

namespace NetworkTest
{
    public class sonido
    {
        [Flags]
        public enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }
        [DllImport("winmm.DLL",SetLastError = true)]
        private static extern bool PlaySound(string szSound, IntPtr hMod, PlaySoundFlags flags);
        
        public sonido ()
        {
        }

        public void Play (string FileName)
        {
            // SND_SYNC makes the call block until the sound has finished; no module handle is
            // passed since no resource is played.
            PlaySound(FileName, IntPtr.Zero, PlaySoundFlags.SND_SYNC);
        }
    }
}
