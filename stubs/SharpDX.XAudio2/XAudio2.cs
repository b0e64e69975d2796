// Stand-in for SharpDX.XAudio2, the managed wrapper of the Windows XAudio2 audio device, which
// the package registry here does not serve. It holds only what SoundManager calls and plays no
// sound.
using System;
using SharpDX.Multimedia;

namespace SharpDX.XAudio2
{
    public enum BufferFlags
    {
        EndOfStream
    }

    public class AudioBuffer
    {
        public DataStream Stream { get; set; }
        public int AudioBytes { get; set; }
        public BufferFlags Flags { get; set; }
    }

    public class XAudio2 : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class MasteringVoice : IDisposable
    {
        public MasteringVoice(XAudio2 device, int inputChannels, int inputSampleRate)
        {
        }

        public void SetVolume(float volume)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SourceVoice
    {
        public SourceVoice(XAudio2 device, WaveFormat sourceFormat, bool enableCallbackEvents)
        {
        }

        public void SubmitSourceBuffer(AudioBuffer buffer, uint[] decodedXMWAPacketInfo)
        {
        }

        public void Start()
        {
        }
    }
}
