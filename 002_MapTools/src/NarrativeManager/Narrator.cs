/*
 * Plays narration clips one at a time and draws a voice-reactive face for the active theme. The
 * first construction builds the face meshes and loads one Song per TEXTS value into static lists
 * that every later instance shares. AddToPlayQueue appends clips, and Update hands the next clip
 * to MusicPlayer.Mp3MusicPlayer once MediaPlayer reports Stopped. The first Narrator ever built
 * starts WELCOME1 at once, while later ones stop any current playback and start with an empty
 * queue. Draw reads the player's intensity to pick the frame and scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renderer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using SceneComponents;
using Primitives3D;

namespace NarrativeManager
{
  public class Narrator
  {
    /// <summary>
    /// Each value is an index into m_playableMedia and, through ToString, the asset name loaded as
    /// "Narration/&lt;name&gt;"; MAX_TEXT only bounds the loading loop.
    /// </summary>
    public enum TEXTS
    {
      WELCOME1,
      TUTORIAL1,
      TUTORIAL1M1,
      TUTORIALM2,
      TUTORIAL2,
      TUTORIAL3,
      TUTORIAL4,
      TUTORIAL5,
      MAX_TEXT,
    };

    /// <summary>
    /// Indexed by m_iTheme in load order: talkface, robotface, monsterface, moon, king.
    /// </summary>
    static List<AnimComponent> m_faces;

    /// <summary>
    /// True from the moment a clip is handed to the player until MediaPlayer reports Playing, so
    /// the Stopped state seen before playback begins isn't taken as the clip having finished.
    /// </summary>
    bool m_bWaitingPlay;
    static List<Song> m_playableMedia;
    List<Song> m_playQueue;

    static bool firstRun = true;

    int m_iTheme;
    public Narrator() {
      if(m_faces == null){
        m_faces = new List<AnimComponent>();
        string faceName = "images/talkface";
        Texture2D faceTex = TextureContainer.GetTexture(faceName);
        // Sprite sheet cells of 22 by 32 pixels, 2 across and 1 down; OptimizeFrames(true, 1)
        // builds meshes at scale 1 and keeps the voxel frames.
        AnimComponent face = new AnimComponent(faceTex, 22, 32, 2, 1, false);
        face.OptimizeFrames(true,1);
        m_faces.Add(face);

        faceName = "images/robotface";
        faceTex = TextureContainer.GetTexture(faceName);
        face = new AnimComponent(faceTex, 22, 22, 9, 1, false);
        face.OptimizeFrames(true,1);
        m_faces.Add(face);


        faceName = "images/monsterface";
        faceTex = TextureContainer.GetTexture(faceName);
        face = new AnimComponent(faceTex, 23, 29, 8, 1, false);
        face.OptimizeFrames(true,1);
        m_faces.Add(face);


        faceName = "images/moon";
        faceTex = TextureContainer.GetTexture(faceName);
        face = new AnimComponent(faceTex, 25, 25, 8, 1, false);
        face.OptimizeFrames(true,1);
        m_faces.Add(face);


        faceName = "images/king";
        faceTex = TextureContainer.GetTexture(faceName);
        face = new AnimComponent(faceTex, 30, 38, 8, 1, false);
        face.OptimizeFrames(true,1);
        m_faces.Add(face);
      }

      m_iTheme = 0;

      if(m_playableMedia == null){
        m_playableMedia = new List<Song>();
        for (TEXTS t = TEXTS.WELCOME1; t < TEXTS.MAX_TEXT; t++)
        {
          m_playableMedia.Add(SceneRenderer.GetContentManager().Load<Song>("Narration/" + t.ToString()));
        }
      }

      m_playQueue = new List<Song>();

      //Check to make sure this isn't the game first initializing. Otherwise queue this
      if (firstRun)
      {
        firstRun = false;
        AddToPlayQueue((int)TEXTS.WELCOME1);
        MusicPlayer.Mp3MusicPlayer.Initialize(m_playQueue[0]);
        m_playQueue.RemoveAt(0);
        m_bWaitingPlay = true;
      }
      else
      {
        MusicPlayer.Mp3MusicPlayer.Stop();
        m_bWaitingPlay = false;
      }
    }

    /// <summary>
    /// i is a TEXTS value cast to int; an index outside the loaded list throws.
    /// </summary>
    public void AddToPlayQueue(int i){
      m_playQueue.Add(m_playableMedia[i]);
    }

    public void Update(TimeTracker gameTime)
    {
      MediaState state = MediaPlayer.State;
      if(m_bWaitingPlay && state == MediaState.Playing){
        m_bWaitingPlay = false;
      }
      // With queue [A, B], A starts and waiting is set; once Playing is seen, waiting clears; when
      // playback stops, B starts.
      if (m_playQueue.Count > 0 && !m_bWaitingPlay && state == MediaState.Stopped)
      {
        MusicPlayer.Mp3MusicPlayer.Initialize(m_playQueue[0]);
        m_playQueue.RemoveAt(0);
        m_bWaitingPlay = true;
      }

    }

    public void ChangeTheme(int i)
    {
      m_iTheme = i;
    }

    public void Draw(TimeTracker gameTime, Matrix view, Matrix proj, Vector3 cam, Vector2 playerPos)
    {
      float intense = MusicPlayer.Mp3MusicPlayer.Intensity();
      // The tilt follows the player's offset from the camera: playerPos is divided by 100, then
      // the difference is divided by 14 to damp the angle.
      float angleY = (playerPos.X/100 - cam.Z)/14;
      float angleX = -(playerPos.Y/100 - cam.Y)/14;
      

      float scale = 0.24F;
      if(m_iTheme == 0){
        // Theme 0 toggles between two frames, the first while intensity is below 0.15 and the
        // second otherwise. The matrix centres the face on its Y/Z size, scales it, rotates it,
        // then places it at x = 3 in the camera's Y/Z.
        m_faces[m_iTheme].OptimizedFrames[intense < 0.15 ? 0 : 1].Draw(
          Matrix.CreateTranslation(0, -m_faces[m_iTheme].YDim/2f, -m_faces[m_iTheme].ZDim/2f) * Matrix.CreateScale(1,scale,scale) * Matrix.CreateFromYawPitchRoll(angleY,0,angleX) *
          Matrix.CreateTranslation(3, cam.Y, cam.Z), view, proj, 0, cam);
      }else{
        // Other themes grow with intensity and cycle through their frames three times as intensity
        // goes from 0 to 1. For example, intensity 0.5 gives scale 0.14 + 0.5/2.4 ≈ 0.348, and
        // (1.5 % 1) * 8 = frame 4 of 8.
        scale = 0.14F + intense/2.4F;
        m_faces[m_iTheme].OptimizedFrames[Math.Min(m_faces[m_iTheme].OptimizedFrames.Count - 1, (int)(m_faces[m_iTheme].OptimizedFrames.Count * Math.Min(1,(intense*3) % 1)))].Draw(
          Matrix.CreateTranslation(0, -m_faces[m_iTheme].YDim / 2f, -m_faces[m_iTheme].ZDim / 2f) * Matrix.CreateScale(1, scale, scale) * Matrix.CreateFromYawPitchRoll(angleY, 0, angleX) *
          Matrix.CreateTranslation(3, cam.Y, cam.Z), view, proj, 0, cam);
      }
    }

    public bool IsPlaying
    {
      get
      {
        // True when paused as well as when playing.
        return !(MediaPlayer.State == MediaState.Stopped);
      }
    }
  }
}
