// Stand-in for FMOD's core API (FMOD): result codes, modes, 3D types and the core System, whose createSound opens a
// WAV file (or WAV bytes in memory) and knows its length; no audio is played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_FORMAT,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND,
    }

    [Flags]
    public enum MODE : uint
    {
        LOOP_NORMAL = 1 << 1,
        CREATECOMPRESSEDSAMPLE = 1 << 7,
        OPENMEMORY = 1 << 8,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CREATESOUNDEXINFO
    {
        public uint length;   // with MODE.OPENMEMORY: the number of bytes at name_or_data
    }

    [Serializable]
    public struct VECTOR
    {
        public float x, y, z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR forward;
        public VECTOR up;
    }

    // Hands out the handles of sounds and event instances: a counter, never 0.
    internal static class Handles
    {
        private static long last;
        public static IntPtr Next() => new IntPtr(Interlocked.Increment(ref last));
    }

    public struct Sound
    {
        // Open sounds by handle, with their length in seconds.
        private static readonly Dictionary<IntPtr, float> open = new Dictionary<IntPtr, float>();

        public IntPtr handle;

        public Sound(IntPtr ptr) { handle = ptr; }

        public RESULT release() => open.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        internal static Sound Open(float seconds)
        {
            var sound = new Sound(Handles.Next());
            open[sound.handle] = seconds;
            return sound;
        }

        internal static bool TryGetLength(IntPtr handle, out float seconds) => open.TryGetValue(handle, out seconds);
    }

    public struct System
    {
        public RESULT createSound(string name, MODE mode, out Sound sound)
        {
            sound = default;
            if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
            if (!File.Exists(name)) return RESULT.ERR_FILE_NOTFOUND;
            byte[] bytes;
            try { bytes = File.ReadAllBytes(name); }
            catch (Exception) { return RESULT.ERR_FORMAT; }
            return Open(bytes, out sound);
        }

        public RESULT createSound(IntPtr name_or_data, MODE mode, ref CREATESOUNDEXINFO exinfo, out Sound sound)
        {
            sound = default;
            if (name_or_data == IntPtr.Zero) return RESULT.ERR_INVALID_PARAM;
            if ((mode & MODE.OPENMEMORY) == 0) return createSound(Marshal.PtrToStringUTF8(name_or_data), mode, out sound);
            var bytes = new byte[exinfo.length];
            Marshal.Copy(name_or_data, bytes, 0, bytes.Length);
            return Open(bytes, out sound);
        }

        // A WAV file: RIFF/WAVE with a "fmt " chunk (byte rate) and a "data" chunk; length = data bytes / byte rate.
        private static RESULT Open(byte[] wav, out Sound sound)
        {
            sound = default;
            if (wav.Length < 12 || ReadTag(wav, 0) != "RIFF" || ReadTag(wav, 8) != "WAVE") return RESULT.ERR_FORMAT;
            uint byteRate = 0;
            for (int at = 12; at + 8 <= wav.Length;)
            {
                string tag = ReadTag(wav, at);
                uint size = BitConverter.ToUInt32(wav, at + 4);
                if (tag == "fmt " && size >= 12 && at + 20 <= wav.Length) byteRate = BitConverter.ToUInt32(wav, at + 16);
                if (tag == "data")
                {
                    if (byteRate == 0) return RESULT.ERR_FORMAT;
                    sound = Sound.Open((float)size / byteRate);
                    return RESULT.OK;
                }
                long next = at + 8L + size + (size & 1);
                if (next > int.MaxValue) break;
                at = (int)next;
            }
            return RESULT.ERR_FORMAT;
        }

        private static string ReadTag(byte[] bytes, int at) =>
            at + 4 <= bytes.Length ? Encoding.ASCII.GetString(bytes, at, 4) : "";
    }
}
