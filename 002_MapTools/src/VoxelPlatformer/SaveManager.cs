/*
 * A static store of game progress in one binary file in the user's isolated storage: a best height
 * and a list of checkpoint heights for each of three modes, where mode 0 is the normal list, 1 is
 * auto-scroll and 2 is zombie. InitLoad must run first, since it creates the lists that the other
 * methods read and append to. SetSavedHeight and SetHighHeight change only memory, and nothing
 * reaches the file until SaveSetting.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using VoxelPlatformer;

namespace VoxelPlatformer
{
    public static class SaveManager
    {
        private const string SettingsFile = "SettingsFile";
        private static IsolatedStorageFile m_file;
        private static List<int> m_checkPointHeights;
        private static List<int> m_checkAutoScrollPointHeights;
        private static List<int> m_checkZombiePointHeights;
        public static int MaxNormalHeight;
        public static int MaxAutoScroll;
        public static int MaxZombie;

        public static void InitLoad()
        {
            m_file = IsolatedStorageFile.GetUserStoreForApplication();
            // Defaults are set first so the lists exist when no file is present; LoadSettings only
            // appends to these fresh lists.
            SetDefaultProperties();

            if (m_file.FileExists(SettingsFile))
            {
                BinaryReader reader = new BinaryReader(m_file.OpenFile(SettingsFile, FileMode.Open, FileAccess.Read));
                try
                {
                    // Exceptions other than end of stream pass out of InitLoad after the reader is
                    // closed.
                    LoadSettings(reader);
                }
                catch (EndOfStreamException)
                {
                    // A truncated file gives the defaults, not half of its lists.
                    SetDefaultProperties();
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        public static void SetSavedHeight(int index, int height, int mode)
        {
            if (mode == 0)
            {
                // A height is appended only when index is at or past the end, so saved heights are
                // never overwritten and index is not used as a position. With 2 entries, index 5
                // adds the height as entry 2, while index 1 does nothing. Unknown modes are
                // ignored.
                if (index >= m_checkPointHeights.Count)
                {
                    m_checkPointHeights.Add(height);
                }
            }
            else if (mode == 1)
            {
                if (index >= m_checkAutoScrollPointHeights.Count)
                {
                    m_checkAutoScrollPointHeights.Add(height);
                }
            }
            else if (mode == 2)
            {
                if (index >= m_checkZombiePointHeights.Count)
                {
                    m_checkZombiePointHeights.Add(height);
                }
            }
        }

        public static List<int> SavedHeights()
        {
            // Returns the live list, so a caller's changes are written by the next SaveSetting.
            return m_checkPointHeights;
        }
        public static List<int> SavedHeightsAutoScroll()
        {
            return m_checkAutoScrollPointHeights;
        }
        public static List<int> SavedHeightsZombie()
        {
            return m_checkZombiePointHeights;
        }

        public static void SetHighHeight(int mode, int height)
        {
            if (mode == 0)
            {
                // Keeps the maximum only; a lower or equal height leaves the stored value
                // unchanged.
                if (MaxNormalHeight < height)
                {
                    MaxNormalHeight = height;
                }
            }
            else if (mode == 1)
            {
                if (MaxAutoScroll < height)
                {
                    MaxAutoScroll = height;
                }
            }
            else if (mode == 2)
            {
                if (MaxZombie < height)
                {
                    MaxZombie = height;
                }
            }
        }

        private static void SetDefaultProperties()
        {
            m_checkPointHeights = new List<int>();
            m_checkAutoScrollPointHeights = new List<int>();
            m_checkZombiePointHeights = new List<int>();
            MaxZombie = 0;
            MaxNormalHeight = 0;
            MaxAutoScroll = 0;
        }
        private static void LoadSettings(BinaryReader reader)
        {
            // The format grew by version. Below 2 the file holds only the normal list, version 2
            // adds the three best heights before it, and version 3 appends the auto-scroll and
            // zombie lists. An older file therefore loads with best heights of 0 and, below
            // version 3, the other two lists empty.
            int version = reader.ReadInt32();

            if (version >= 2)
            {
                MaxNormalHeight = reader.ReadInt32();
                MaxAutoScroll = reader.ReadInt32();
                MaxZombie = reader.ReadInt32();
            }
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                m_checkPointHeights.Add(reader.ReadInt32());
            }

            if (version >= 3)
            {
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    m_checkAutoScrollPointHeights.Add(reader.ReadInt32());
                }

                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    m_checkZombiePointHeights.Add(reader.ReadInt32());
                }
            }
        }

        public static void SaveSetting()
        {
            IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication();
            // FileMode.Create replaces any existing file, and the write order must match the
            // version 3 path of LoadSettings. The lists are read directly, so InitLoad must have
            // run first.
            BinaryWriter writer = new BinaryWriter(file.OpenFile(SettingsFile, FileMode.Create, FileAccess.Write));
            const int CUR_VERSION = 3;
            writer.Write(CUR_VERSION);
            writer.Write(MaxNormalHeight);
            writer.Write(MaxAutoScroll);
            writer.Write(MaxZombie);
            writer.Write(m_checkPointHeights.Count);
            for (int i = 0; i < m_checkPointHeights.Count; i++)
            {
                writer.Write(m_checkPointHeights[i]);
            }

            writer.Write(m_checkAutoScrollPointHeights.Count);
            for (int i = 0; i < m_checkAutoScrollPointHeights.Count; i++)
            {
                writer.Write(m_checkAutoScrollPointHeights[i]);
            }
            writer.Write(m_checkZombiePointHeights.Count);
            for (int i = 0; i < m_checkZombiePointHeights.Count; i++)
            {
                writer.Write(m_checkZombiePointHeights[i]);
            }

            writer.Close();
            file.Dispose();
        }
    }
}
