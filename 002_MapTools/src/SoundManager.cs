using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

/// <summary>
/// Loads sound effects by content name (the ContentManager keeps each one loaded once) and
/// plays, once a frame, the sounds queued since the last update.
/// </summary>
public static class SoundManager
{
    struct QueuedSound
    {
        public SoundEffect Effect;
        public float Volume;
        public float Pitch;
        public float Pan;
    }

    static ContentManager m_content;
    static List<QueuedSound> m_queue = new List<QueuedSound>();

    public static void Initialize(ContentManager content)
    {
        m_content = content;
    }

    public static SoundEffect GetSoundEffect(string name)
    {
        return m_content.Load<SoundEffect>(name);
    }

    public static void AddSoundToPlay(SoundEffect effect, float volume = 1, float pitch = 0, float pan = 0)
    {
        m_queue.Add(new QueuedSound { Effect = effect, Volume = volume, Pitch = pitch, Pan = pan });
    }

    public static void Update(TimeTracker gameTime)
    {
        foreach (QueuedSound s in m_queue)
            s.Effect.Play(s.Volume, s.Pitch, s.Pan);
        m_queue.Clear();
    }
}
