/*
 * Holds one placed, animated copy of a shared AnimComponent model in a scene. Keyframes are four
 * parallel lists (times, positions, rotations, scales) sorted by time. Sentinel keys at -1000 and
 * 1000000 frame the real keys, and UpdateFirstLast copies their inner neighbours into them, so the
 * first and last real pose hold outside the keyed range. UpdateState takes a scene time, picks the
 * model's animation frame and blends the keys around it into WorldMatrix and the current pose.
 * OptimizedObj then returns that frame's shape. The remaining methods edit and navigate keys,
 * clamped to the instance's start and end times.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using MathTools;
using System.Collections.Generic;
using System.Linq;
using System;

namespace SceneComponents
{
    public class AnimComponentInstance
    {
        private AnimComponent m_animManagement;
        private List<Primitives3D.ProcessedCubeShape> m_shapeSub;

        private string m_animFile;

        /// <summary>
        /// Set by UpdateState while the scene time is in range; ResetState sets it to identity.
        /// </summary>
        public Matrix WorldMatrix;
        /// <summary>
        /// Index into m_shapeSub chosen by the last UpdateState.
        /// </summary>
        public int AnimFrame;

        private bool m_reversed;
        private bool m_speedBasedOnMotion;
        private bool m_bMirrored;
        private bool m_bFlipped;

        /// <summary>
        /// Divides the model's frame wait time, so 2 plays frames twice as fast.
        /// </summary>
        private float m_speedScaler;

        /// <summary>
        /// These four lists always have the same length, and index i of each describes the key at
        /// m_times[i].
        /// </summary>
        private List<int> m_times;
        private List<Vector3> m_positions;
        private List<Vector3> m_rotations;
        private List<float> m_scales;
        /// <summary>
        /// Scene-time window in which the instance updates and counts as visible.
        /// </summary>
        private int m_startTime, m_endTime;

        /// <summary>
        /// Last blended pose. SetKeyed methods also copy it into the parts of a new key they were
        /// not given.
        /// </summary>
        private Vector3 m_curPos;
        private Vector3 m_curRot;
        private float m_curScale;
        private string m_animFolder;

        /// <summary>
        /// Without InitDefault this would stay false, Broken would report true, and
        /// ProcessOptimizedShapes would do nothing.
        /// </summary>
        private bool m_bIsValid;

        /// <summary>
        /// InitDefault must run before ProcessOptimizedShapes, because that method checks Broken.
        /// </summary>
        public AnimComponentInstance(string animFile, string folder, AnimComponent component, GraphicsDevice gd, bool maintainOriginal)
        {
            InitDefault();

            m_animFile = animFile;
            m_animFolder = folder;
            m_animManagement = component;

            ProcessOptimizedShapes(gd, maintainOriginal);
        }

        /// <summary>
        /// Resets the key list to the two sentinels with an identity pose, a start time of 0 and an
        /// end time of 1000000.
        /// </summary>
        public void InitDefault()
        {
            m_curPos = new Vector3(0, 0, 0);
            m_curRot = new Vector3(0, 0, 0);
            m_curScale = 1;

            m_reversed = false;
            m_speedBasedOnMotion = false;
            m_bMirrored = false;
            m_bFlipped = false;

            m_speedScaler = 1;

            m_times = new List<int>();
            m_positions = new List<Vector3>();
            m_rotations = new List<Vector3>();
            m_scales = new List<float>();

            // -1000 lies before, and 1000000 after, any scene time the keys are meant for, so
            // interpolation always finds a key on each side.
            m_times.Add(0 - 1000);
            m_times.Add(0 + 1000000);

            m_positions.Add(new Vector3(0, 0, 0));
            m_positions.Add(new Vector3(0, 0, 0));

            m_rotations.Add(new Vector3(0, 0, 0));
            m_rotations.Add(new Vector3(0, 0, 0));

            m_startTime = 0;
            m_endTime = m_times.Last();

            m_scales.Add(1);
            m_scales.Add(1);

            m_bIsValid = true;
        }
        /// <summary>
        /// Has the shared component build its optimized frames, then keeps one entry per frame.
        /// OptimizedFrames must have at least Frames.Count entries.
        /// </summary>
        public void ProcessOptimizedShapes(GraphicsDevice gd, bool maintainOriginal)
        {
            if (Broken)
                return;

            m_shapeSub = new List<Primitives3D.ProcessedCubeShape>();
            m_animManagement.OptimizeFrames(maintainOriginal, 1f);
            for (int i = 0; i < m_animManagement.Frames.Count; i++)
            {
                m_shapeSub.Add(m_animManagement.OptimizedFrames[i]);
            }
        }

        public bool Broken { get { return !m_bIsValid; } }
        public AnimComponent AnimComp { get { return m_animManagement; } }
        public float PlaySpeed { get { return m_speedScaler; } set { m_speedScaler = value; } }
        public string AnimFile
        {
            get { return m_animFile; }
            set { m_animFile = value; }
        }
        public string AnimFolder
        {
            get { return m_animFolder; }
            set { m_animFolder = value; }
        }

        public List<int> KeyframeTimes { get { return m_times; } }
        public int EndTime
        {
            get { return m_endTime; }
            set { m_endTime = value; }
        }
        public int StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        /// <summary>
        /// Also true for the two sentinel times.
        /// </summary>
        public bool IsOnKeyframe(int frame)
        {
            if (m_times.Contains(frame))
                return true;
            return false;
        }

        /// <summary>
        /// An existing key only has its position replaced. A new key goes before the first later
        /// time and takes the current rotation and scale. For example, [-1000, 500, 1000000] with
        /// frame 200 becomes [-1000, 200, 500, 1000000]. A frame at or past 1000000 has no later
        /// key, so nothing is inserted.
        /// </summary>
        public void SetKeyedPosition(int frame, Vector3 pos)
        {
            if (m_times.Contains(frame))
            {
                int index = m_times.IndexOf(frame);
                m_positions[index] = pos;
            }
            else
            {
                for (int i = 0; i < m_times.Count; i++)
                {
                    if (frame < m_times[i])
                    {
                        m_times.Insert(i, frame);
                        m_scales.Insert(i, m_curScale);
                        m_rotations.Insert(i, m_curRot);
                        m_positions.Insert(i, pos);
                        break;
                    }
                }
            }

            // Editing the first or last real key changes what the sentinels must copy.
            UpdateFirstLast();
        }
        public void SetKeyedRotation(int frame, Vector3 rot)
        {
            if (m_times.Contains(frame))
            {
                int index = m_times.IndexOf(frame);
                m_rotations[index] = rot;
            }
            else
            {
                for (int i = 0; i < m_times.Count; i++)
                {
                    if (frame < m_times[i])
                    {
                        m_times.Insert(i, frame);
                        m_scales.Insert(i, m_curScale);
                        m_rotations.Insert(i, rot);
                        m_positions.Insert(i, m_curPos);
                        break;
                    }
                }
            }

            UpdateFirstLast();
        }
        /// <summary>
        /// With only the two sentinels, index 1 and Count - 2 are the sentinels themselves, and the
        /// copies leave both equal to the old index 1 values.
        /// </summary>
        public void UpdateFirstLast()
        {
            m_scales[0] = m_scales[1];
            m_positions[0] = m_positions[1];
            m_rotations[0] = m_rotations[1];

            m_scales[m_scales.Count - 1] = m_scales[m_scales.Count - 2];
            m_positions[m_positions.Count - 1] = m_positions[m_positions.Count - 2];
            m_rotations[m_rotations.Count - 1] = m_rotations[m_rotations.Count - 2];
        }
        /// <summary>
        /// A frame with no key leaves everything unchanged.
        /// </summary>
        public void EraseKeyframe(int frame)
        {
            int index = m_times.IndexOf(frame);
            if (index >= 0)
            {
                m_times.RemoveAt(index);
                m_positions.RemoveAt(index);
                m_rotations.RemoveAt(index);
                m_scales.RemoveAt(index);
                UpdateFirstLast();
            }
        }
        /// <summary>
        /// Returns 0 when only the sentinels exist. Otherwise it takes the closer of the keys
        /// around curframe, and a tie goes to the later one. For example, keys 100 and 400 with
        /// curframe 300 give 400, because 100 &lt; 200. The result is capped at the lower of
        /// sceneEnd and EndTime and raised to StartTime.
        /// </summary>
        public int NearestKeyFrame(int curframe, int sceneEnd)
        {
            if (m_times.Count == 2)
                return 0;
            for (int i = 0; i < m_times.Count; i++)
            {
                if (curframe < m_times[i] && i > 0)
                {
                    int v = Math.Abs(m_times[i - 1] - curframe) < Math.Abs(m_times[i] - curframe) ? m_times[i - 1] : m_times[i];
                    if (v > EndTime || v > sceneEnd)
                        return Math.Min(sceneEnd, EndTime);
                    else if (v < StartTime)
                        return StartTime;
                    else
                        return v;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the first key strictly after curFrame, never beyond the lower of EndTime and
        /// sceneEnd.
        /// </summary>
        public int NextKeyFrame(int curFrame, int sceneEnd)
        {
            for (int i = 0; i < m_times.Count; i++)
            {
                if (curFrame < m_times[i])
                {
                    return Math.Min(Math.Min(EndTime, sceneEnd), m_times[i]);
                }
            }

            return Math.Min(EndTime, sceneEnd);
        }
        /// <summary>
        /// Returns the last key strictly before curFrame, never below max(StartTime, 0), so the
        /// -1000 sentinel turns into that floor.
        /// </summary>
        public int PrevKeyFrame(int curFrame)
        {
            for (int i = m_times.Count - 1; i >= 0; i--)
            {
                if (curFrame > m_times[i])
                {
                    return Math.Max(Math.Max(StartTime, 0), m_times[i]);
                }
            }

            return Math.Max(StartTime, 0);
        }

        /// <summary>
        /// Uses the same insertion rule as SetKeyedPosition; a new key takes the current position
        /// and rotation.
        /// </summary>
        public void SetKeyedScale(int frame, float scale)
        {
            if (m_times.Contains(frame))
            {
                int index = m_times.IndexOf(frame);
                m_scales[index] = scale;
            }
            else
            {
                for (int i = 0; i < m_times.Count; i++)
                {
                    if (frame < m_times[i])
                    {
                        m_times.Insert(i, frame);
                        m_scales.Insert(i, scale);
                        m_rotations.Insert(i, m_curRot);
                        m_positions.Insert(i, m_curPos);
                        break;
                    }
                }
            }

            UpdateFirstLast();
        }

        public Vector3 GetPosition()
        {
            return m_curPos;
        }

        public Vector3 GetRotation()
        {
            return m_curRot;
        }

        public float GetScale()
        {
            return m_curScale;
        }

        /// <summary>
        /// Unscaled model extents taken from the shared component.
        /// </summary>
        public Vector3 PropDim { get { return new Vector3(m_animManagement.XDim, m_animManagement.YDim, m_animManagement.ZDim); } }

        /// <summary>
        /// Uses the current scale on each side: extents 2, 3, 4 at scale 0.5 give 1 * 1.5 * 2 = 3.
        /// </summary>
        public float Volume()
        {
            Vector3 dim = PropDim;
            dim *= m_curScale;
            return dim.X * dim.Y * dim.Z;
        }

        // The outside function should handle which component is being raycasted with the given ray
        // Used for editing purposes, because the models do not have to have a collision shape
        public float? RayCollides(Ray r)
        {
            Vector3 dim = PropDim;
            Vector3 dimScaledPosNeg = m_curScale * dim;

            // The ray is moved into the model's local frame (minus position, then the inverse
            // rotation), so it can be tested against an axis-aligned box of the scaled extents
            // centred at the origin. Ray is a struct, so the caller's copy is unchanged.
            Matrix rotMat = Matrix.Invert(Matrix.CreateFromYawPitchRoll(m_curRot.X, m_curRot.Y, m_curRot.Z));
            BoundingBox box = new BoundingBox(-dimScaledPosNeg / 2, dimScaledPosNeg / 2);
            r.Position = r.Position - m_curPos;
            r.Position = Vector3.Transform(r.Position, rotMat);
            r.Direction = Vector3.Transform(r.Direction, rotMat);
            return box.Intersects(r);
        }

        /// <summary>
        /// Outside the start–end window nothing changes, and WorldMatrix keeps its previous value.
        /// </summary>
        public void UpdateState(int sceneTimer, bool isGridUpdate, Renderer3D.GridRenderHandler grid)
        {
            if (sceneTimer >= m_startTime && sceneTimer <= m_endTime)
            {
                // Animation time counts from the later of the start time and the first key, which
                // is normally the start time because the first key is the -1000 sentinel.
                int animTime = sceneTimer - Math.Max(m_startTime, m_times[0]);
                Vector3 dim = PropDim;
                // With FrameWaitTime 0.1, speed 1 and animTime 350, this gives 0.35 / 0.1 = 3.5,
                // truncated to 3, then taken modulo the frame count.
                AnimFrame = (int)(animTime / 1000.0f / (m_animManagement.FrameWaitTime / m_speedScaler)) % m_animManagement.Frames.Count;
                if (m_reversed)
                {
                    AnimFrame = m_animManagement.Frames.Count - 1 - AnimFrame;
                }
                // Clamping to the sentinel range keeps the key search inside the list.
                if (sceneTimer >= m_times.Last())
                {
                    sceneTimer = m_times.Last();
                }
                else if (sceneTimer < m_times.First())
                {
                    sceneTimer = m_times.First();
                }
                int i;
                // Stops at the first key later than the time, and the step back selects the key at
                // or before it. For keys [-1000, 0, 1000, 1000000] and t = 250, i ends at 1 and
                // the factor is 250 / 1000 = 0.25.
                for (i = 0; i < m_times.Count; i++)
                {
                    if (m_times[i] > sceneTimer)
                        break;
                }
                --i;
                // When t equals the last time, i becomes Count - 1, so the block is skipped and
                // the pose stays as it was.
                if (i >= 0 && i < m_times.Count - 1)
                {
                    float factor = (float)(sceneTimer - m_times[i]) / (m_times[i + 1] - m_times[i]);

                    Vector3 pos = m_positions[i] * (1 - factor) + m_positions[i + 1] * (factor);
                    // Rotation is blended one Euler component at a time.
                    Vector3 rot = m_rotations[i] * (1 - factor) + m_rotations[i + 1] * (factor);
                    float scale = m_scales[i] * (1 - factor) + m_scales[i + 1] * (factor);

                    // Centring the model first makes scaling and rotation pivot on its middle and
                    // puts that middle at pos. XNA applies the factors left to right: centre,
                    // scale, rotate, translate.
                    Matrix translateToCenterOrigin = Matrix.CreateTranslation(-dim.X / 2, -dim.Y / 2, -dim.Z / 2);
                    WorldMatrix = translateToCenterOrigin * Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rot.X, rot.Y, rot.Z) * Matrix.CreateTranslation(pos);
                    m_curRot = rot;
                    m_curPos = pos;
                    m_curScale = scale;
                }
            }
        }
        public void ResetState()
        {
            WorldMatrix = Matrix.Identity;
        }
        /// <summary>
        /// Uses the AnimFrame chosen by the latest UpdateState.
        /// </summary>
        public Primitives3D.ProcessedCubeShape OptimizedObj()
        {
            return m_shapeSub[AnimFrame];
        }

        /// <summary>
        /// Same window test as UpdateState, so an instance is visible exactly when UpdateState
        /// would change it.
        /// </summary>
        public bool IsVisible(int sceneTimer)
        {
            return sceneTimer >= m_startTime && sceneTimer <= m_endTime;
        }
    }
}
