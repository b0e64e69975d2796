/*
 * Plays the program's sound effects from shared static state, so Initialize must run before
 * PlaySound or SetVolume, and Uninitialize must run last. Initialize builds an XAudio2 engine, a
 * mastering voice and one preloaded WAV stream. PlaySound picks one of six WAV files at random for
 * the Answer cue and blocks until it ends. Every other cue replays the preloaded stream on a new
 * source voice, or through NAudio WaveOut when use_xaudio2 is false.
 */
using NAudio.Wave;
using SharpDX;
using SharpDX.Multimedia;
using SharpDX.XAudio2;
using System.IO;
using System.Media;

namespace FlashAnzanKyogi
{
    public class SoundManager
    {
        public enum SoundType
        {
            StartUp,  // フラッシュ前のスタート時の音
            LevelDisplay,  // フラッシュ画面表示時の音
            CoundDown,  // カウントダウン時の音
            Flash, // フラッシュ時の音
            EnterAnswer,  // 応答時の音
            Answer, // 回答時の音
        }

        private static bool use_xaudio2 = true;
        private static MasteringVoice masteringVoice = null;
        private static XAudio2 xaudio2 = null;
        /// <summary>
        /// The preloaded sound is read from disk once, then rewound and resubmitted on each
        /// non-Answer PlaySound.
        /// </summary>
        private static SoundStream stream = null;
        private const string COUNTDOWN_SOUND_PATH = @"./sounds/Cbc1.wav";
        private const string FLASH_SOUND_PATH = @"./sounds/Cbc1.wav";
        private static NAudio.Wave.WaveStream audioStream = null;

        // 事前ロードするため、スレッドであらかじめ呼んでおく
        public static void Initialize()
        {
            use_xaudio2 = true;
            if (use_xaudio2)
            {
                xaudio2 = new XAudio2();
                // Output is two channels at 44100 Hz, and SetVolume scales everything mixed into
                // this voice.
                masteringVoice = new MasteringVoice(xaudio2, 2, 44100);
                stream = new SoundStream(File.OpenRead(COUNTDOWN_SOUND_PATH));
            }
            else
            {
                audioStream = new NAudio.Wave.WaveFileReader(COUNTDOWN_SOUND_PATH);
            }
        }

        public static void Uninitialize()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }

            if (use_xaudio2)
            {
                if (xaudio2 != null)
                {
                    // The mastering voice is released before the engine that owns it.
                    masteringVoice.Dispose();
                    xaudio2.Dispose();
                }
            }
        }

        public static void SetVolume(float volume)
        {
            masteringVoice.SetVolume(volume); // 1.0=100%
        }

        public static void PlaySoundFile(string path, bool sync = false)
        {
            // A new SoundPlayer is made per call. PlaySync blocks the calling thread until the
            // file ends, while Play returns at once.
            var sound = new System.Media.SoundPlayer(path);
            if (sync)
            {
                sound.PlaySync();
            }
            else
            {
                sound.Play();
            }
        }

        public static void PlaySound(SoundType soundType)
        {
            if (soundType == SoundType.Answer)
            {
                string[] answer_sounds = {
                    "./sounds/1-1.WAV",
                    "./sounds/2-1.WAV",
                    "./sounds/3-1.WAV",
                    "./sounds/4-1.WAV",
                    "./sounds/5-1.WAV",
                    "./sounds/6-1.WAV"
                };
                // A fresh Random per call, where Next(6) yields 0 to 5, so any of the six files
                // can be picked.
                var random = new System.Random();
                var random_index = random.Next(answer_sounds.Length);

                PlaySoundFile(answer_sounds[random_index], sync: true);
            }
            else
            {
                if (use_xaudio2)
                {
                    PlaySoundStream(xaudio2, stream);
                }
                else
                {

                    // Each call gets its own WaveOut with 100 ms latency, disposed when
                    // PlaybackStopped fires. All calls share audioStream, which is rewound before
                    // playing.
                    var player = new NAudio.Wave.WaveOut() { DesiredLatency = 100 };
                    player.Init(audioStream);
                    audioStream.Seek(0, System.IO.SeekOrigin.Begin);
                    player.Play();
                    player.PlaybackStopped += (sender, e) =>
                    {
                        player.Dispose();
                    };
                }
            }
        }

        private static void PlaySoundStream(XAudio2 device, SoundStream stream)
        {
            // Rewinding is needed because the stream is shared across calls. All of its data then
            // goes in one buffer marked EndOfStream.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            var buffer = new AudioBuffer()
            {
                Stream = stream.ToDataStream(),
                AudioBytes = (int)stream.Length,
                Flags = SharpDX.XAudio2.BufferFlags.EndOfStream,
            };
            var waveFormat = stream.Format;
            // A new source voice per call lets cues overlap. DecodedPacketsInfo travels with the
            // buffer for formats that need packet data.
            var sourceVoice = new SourceVoice(device, waveFormat, true);
            sourceVoice.SubmitSourceBuffer(buffer, stream.DecodedPacketsInfo);
            sourceVoice.Start();
        }
    }
}
