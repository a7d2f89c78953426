using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework.Media;
using NVorbis;
using Renderer;

namespace MusicPlayer
{
    /// <summary>
    /// Plays a playlist of content songs, or one clip at once (narration), through MediaPlayer.
    /// MonoGame gives no visualization data, so Intensity and VisData are read from the playing
    /// song's own .ogg at the play time. MediaPlayer.PlayPosition is how far MonoGame has decoded,
    /// which moves in one-second buffers up to three ahead of the sound, so the player keeps its
    /// own clock of the time played.
    /// </summary>
    public static class Mp3MusicPlayer
    {
        // Sample frames up to the play time that the levels cover: about 23 ms at 44.1 kHz.
        const int WINDOW = 1024;
        const int NUM_LEVELS = 32;

        static List<string> m_playlist = new List<string>();
        static int m_iCurrent;
        static bool m_bRepeat;
        static bool m_bHeld;

        static string m_oggPath;
        static VorbisReader m_reader;
        static long m_readerFrame;
        static float[] m_buffer;
        // The last WINDOW decoded frames, mixed to mono as 0..1 magnitudes; m_iHead is the oldest.
        static float[] m_history = new float[WINDOW];
        static int m_iHead;
        static Stopwatch m_clock = new Stopwatch();
        static float m_fIntensity;
        static float[] m_levels = new float[NUM_LEVELS];
        static ReadOnlyCollection<float> m_visData = Array.AsReadOnly(m_levels);

        /// <summary>
        /// Plays the songs in order (shuffled first if asked), from the first, moving on as each
        /// ends; after the last it starts over if repeat is set, else the music stops.
        /// </summary>
        public static void Initialize(List<string> songNames, bool shuffle, bool repeat)
        {
            m_playlist = new List<string>(songNames);
            if (shuffle)
            {
                for (int i = m_playlist.Count - 1; i > 0; i--)
                {
                    int j = RandomGen.GetRandInt(0, i + 1);
                    string swap = m_playlist[i];
                    m_playlist[i] = m_playlist[j];
                    m_playlist[j] = swap;
                }
            }
            m_bRepeat = repeat;
            m_iCurrent = 0;
            Play(SceneRenderer.GetContentManager().Load<Song>(m_playlist[0]));
        }

        /// <summary>
        /// Plays one clip now in place of any playlist.
        /// </summary>
        public static void Initialize(Song song)
        {
            m_playlist.Clear();
            Play(song);
        }

        public static void Stop()
        {
            m_playlist.Clear();
            m_bHeld = false;
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Holds the music while the Guide is visible, and starts the next playlist song once one
        /// has ended.
        /// </summary>
        public static void Update(TimeTracker gameTime, bool guideVisible)
        {
            if (guideVisible)
            {
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                    m_clock.Stop();
                    m_bHeld = true;
                }
                return;
            }
            if (m_bHeld)
            {
                m_bHeld = false;
                MediaPlayer.Resume();
                m_clock.Start();
            }

            if (m_playlist.Count > 0 && MediaPlayer.State == MediaState.Stopped)
            {
                m_iCurrent++;
                if (m_iCurrent >= m_playlist.Count)
                {
                    if (!m_bRepeat)
                    {
                        m_playlist.Clear();
                        return;
                    }
                    m_iCurrent = 0;
                }
                Play(SceneRenderer.GetContentManager().Load<Song>(m_playlist[m_iCurrent]));
            }
            // Keeps the decoder up with the song even while nothing reads the levels.
            ReadLevels();
        }

        /// <summary>
        /// Loudness of what plays now, 0 to 1 (a full-scale tone gives 1); 0 when nothing plays.
        /// </summary>
        public static float Intensity()
        {
            ReadLevels();
            return m_fIntensity;
        }

        /// <summary>
        /// NUM_LEVELS levels, 0 to 1: the peaks of successive slices of what plays now.
        /// </summary>
        public static ReadOnlyCollection<float> VisData
        {
            get
            {
                ReadLevels();
                return m_visData;
            }
        }

        static void Play(Song song)
        {
            // SongReader names the .ogg beside the .xnb, and Song.Name is that file's name.
            m_oggPath = null;
            foreach (string path in Directory.EnumerateFiles(AppContext.BaseDirectory, song.Name + ".ogg", SearchOption.AllDirectories))
            {
                m_oggPath = path;
                break;
            }
            if (m_reader != null)
                m_reader.Dispose();
            m_reader = null;
            if (m_oggPath != null)
            {
                m_reader = new VorbisReader(m_oggPath);
                m_buffer = new float[WINDOW * m_reader.Channels];
            }
            m_readerFrame = 0;
            Array.Clear(m_history, 0, WINDOW);
            MediaPlayer.Play(song);
            m_clock.Restart();
        }

        /// <summary>
        /// Decodes up to the play time and takes the levels of the last WINDOW frames. NVorbis
        /// seeks unreliably, so the decoder only reads forward.
        /// </summary>
        static void ReadLevels()
        {
            if (MediaPlayer.State != MediaState.Playing || m_reader == null)
            {
                m_fIntensity = 0;
                Array.Clear(m_levels, 0, NUM_LEVELS);
                return;
            }
            long target = (long)(m_clock.Elapsed.TotalSeconds * m_reader.SampleRate);
            int channels = m_reader.Channels;
            while (m_readerFrame < target)
            {
                int read = m_reader.ReadSamples(m_buffer, 0, (int)Math.Min(target - m_readerFrame, WINDOW) * channels) / channels;
                if (read == 0)
                    break;
                for (int f = 0; f < read; f++)
                {
                    float v = 0;
                    for (int c = 0; c < channels; c++)
                        v += m_buffer[f * channels + c];
                    m_history[m_iHead] = Math.Min(1, Math.Abs(v / channels));
                    m_iHead = (m_iHead + 1) % WINDOW;
                }
                m_readerFrame += read;
            }

            Array.Clear(m_levels, 0, NUM_LEVELS);
            double sum = 0;
            for (int f = 0; f < WINDOW; f++)
            {
                float v = m_history[(m_iHead + f) % WINDOW];
                sum += v * v;
                int slice = f * NUM_LEVELS / WINDOW;
                m_levels[slice] = Math.Max(m_levels[slice], v);
            }
            m_fIntensity = (float)Math.Min(1, Math.Sqrt(2 * sum / WINDOW));
        }
    }
}
