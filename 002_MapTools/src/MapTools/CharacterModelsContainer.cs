using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Primitives3D;
using Renderer3D;
using SceneComponents;
using Renderer;

namespace MapTools
{
    /// <summary>
    /// Registry of voxel models. Init must run before any other member, since the three lists are
    /// created only there. The three lists are appended in step, so one integer index picks the
    /// model's name, its AnimComponent and its per-frame instance handlers together.
    /// </summary>
    public static class CharacterModelsContainer
    {
        private static List<List<ShapeInstanceHandler>> m_shapeInstanceHandlers;
        private static List<AnimComponent> m_animComponents;
        private static List<String> m_animIndexes;

        /// <summary>
        /// Registration order fixes each model's index, and callers may look models up by index or
        /// by name through GetModelIndex. Inserting, removing or reordering entries here shifts
        /// every later index. Calling Init again replaces all lists and drops earlier models.
        /// </summary>
        public static void Init()
        {
            m_shapeInstanceHandlers = new List<List<ShapeInstanceHandler>>();
            m_animComponents = new List<AnimComponent>();
            m_animIndexes = new List<string>();
            AddModel("Models/playerchar1");
            // Arguments after the path are frame width and height in pixels, then frame counts
            // across and down the sheet. For example, 4, 23, 4, 1 cuts four 4x23 frames in one
            // row.
            AddModelFromImg("images/enemies/walker", 12, 12, 1, 1);
            AddModel("Models/quickCube");
            AddModelFromImg("images/fire", 4, 23, 4, 1);

            AddModelFromImg("images/enemies/ninja", 15, 13, 1, 1); 
            // With no frame arguments, the whole texture is one frame.
            AddModelFromImg("images/enemies/dragon");
            AddModelFromImg("images/enemies/horse");
            AddModelFromImg("images/enemies/spearman");
            AddModelFromImg("images/enemies/bomber");
            AddModelFromImg("images/enemies/shooter", 14,13, 1,1);
            AddModelFromImg("images/enemies/slime", 12, 9, 1,1);
            AddModelFromImg("images/enemies/slimespitter");
            AddModelFromImg("images/enemies/slimeboom");
            AddModelFromImg("images/enemies/bullets/slimespit");
            AddModelFromImg("images/enemies/armadillo");
            AddModelFromImg("images/enemies/meatboi");
            AddModelFromImg("images/enemies/zombie",  10,13,1,1 );
            AddModelFromImg("images/enemies/zombiebig");
            AddModelFromImg("images/enemies/zombiefat");
            AddModelFromImg("images/enemies/zombieleap");
            AddModelFromImg("images/enemies/zombiepuke");
            AddModelFromImg("images/enemies/zombiespeed");
            AddModelFromImg("images/enemies/skeleton");
            AddModelFromImg("images/enemies/bee");
            AddModelFromImg("images/enemies/flybot");
            AddModelFromImg("images/enemies/bombbot");
            AddModelFromImg("images/enemies/bigbot");
            AddModelFromImg("images/enemies/jumpbot");
            AddModelFromImg("images/enemies/toasterbot");
            AddModelFromImg("images/enemies/spiderbot");
            AddModelFromImg("images/enemies/skurrybot");
            AddModelFromImg("images/enemies/shieldbot");
            AddModelFromImg("images/enemies/bullets/toast");
            AddModelFromImg("images/enemies/flysquid");
            AddModelFromImg("images/enemies/knight");
            AddModelFromImg("images/enemies/longlegs");

            AddModelFromImg("images/guns/bullet",6,6,1,1);
            AddModelFromImg("images/gem", 7,13,3,1);
            AddModelFromImg("images/lava"); 
            AddModelFromImg("images/guns/dualguns");
            AddModelFromImg("images/guns/handgun");
            AddModelFromImg("images/guns/machinegun");
            AddModelFromImg("images/guns/minigun");
            AddModelFromImg("images/guns/cannon");
            AddModelFromImg("images/guns/canonball");
            AddModelFromImg("images/guns/backfire");
            AddModelFromImg("images/guns/bomb");
            AddModelFromImg("images/guns/combatshotty");
            AddModelFromImg("images/guns/revolver");
            AddModelFromImg("images/guns/shotgun");
            AddModelFromImg("images/heart");
            AddModelFromImg("images/guns/mine",13,6,2,1);
            AddModelFromImg("images/guns/firecracker",5,7,2,1);
            AddModelFromImg("images/guns/flame",11,11,2,1);
            AddModelFromImg("images/guns/flamethrower");
            AddModelFromImg("images/guns/grenades");
            AddModelFromImg("images/guns/rocket",15,6, 2,1);
            AddModelFromImg("images/guns/rocketlauncher");
            AddModelFromImg("images/guns/explosion");
            AddModelFromImg("images/guns/spiketrap");
            AddModelFromImg("images/guns/uzi");
            AddModelFromImg("images/guns/rocketmachine");
            AddModelFromImg("images/guns/dualuzis");
            AddModelFromImg("images/guns/dualshotty");
            AddModelFromImg("images/guns/bubblegun");
            AddModelFromImg("images/guns/spreadgun");

            AddModelFromImg("images/guns/text/combatshotgun");
            AddModelFromImg("images/guns/text/dualhandguns");
            AddModelFromImg("images/guns/text/firecrackers");
            AddModelFromImg("images/guns/text/flamethrower");
            AddModelFromImg("images/guns/text/grenadelauncher");
            AddModelFromImg("images/guns/text/handcannon");
            AddModelFromImg("images/guns/text/handgun");
            AddModelFromImg("images/guns/text/machinegun");
            AddModelFromImg("images/guns/text/mines");
            AddModelFromImg("images/guns/text/minigun");
            AddModelFromImg("images/guns/text/revolver");
            AddModelFromImg("images/guns/text/rocketlauncher");
            AddModelFromImg("images/guns/text/shotgun");
            AddModelFromImg("images/guns/text/selfsplosion");
            AddModelFromImg("images/guns/text/buttgun");
            AddModelFromImg("images/guns/text/spreadgun");

            // The smoke sheet holds 9x5 frames arranged one across and four down.
            AddModelFromImg("images/smoketuft",9,5,1,4);

            AddModelFromImg("images/guns/text/dualshotgun");
            AddModelFromImg("images/guns/text/deathball");
            AddModelFromImg("images/guns/text/spiketraps");
            AddModelFromImg("images/guns/text/fountaingun");
            AddModelFromImg("images/guns/text/bubblegun");
            AddModelFromImg("images/guns/text/uzi");
            AddModelFromImg("images/guns/text/dualuzi");
            AddModelFromImg("images/guns/text/rocketmachinegun");

            AddModelFromImg("images/checkpoint",40,7,1,5);
            AddModelFromImg("images/enemies/bullets/barfBullet");
            AddModelFromImg("images/enemies/bullets/explodeBullet");
            AddModelFromImg("images/enemies/bullets/shooterBullet");
        }

        /// <summary>
        /// Matches the exact path string given at registration. Returns -1 for an unknown name,
        /// which the indexers below would reject.
        /// </summary>
        public static int GetModelIndex(string name)
        {
            return m_animIndexes.IndexOf(name);
        }


        /// <summary>
        /// Reads a serialized AnimComponent from a file path relative to the working directory, not
        /// through the content pipeline. The reader is closed only after the component has been
        /// built, and an exception while reading leaves it open.
        /// </summary>
        public static void AddModel(string name)
        {
            StreamReader fs = new StreamReader( name);
            BinaryReader br = new BinaryReader(fs.BaseStream);
            AnimComponent ac = new AnimComponent(br, false, false);
            // Handlers are built from OptimizedFrames, so optimization must come before the loop
            // below.
            ac.OptimizeFrames(true, 1.0f);
            br.Close();
            m_shapeInstanceHandlers.Add(new List<ShapeInstanceHandler>());
            for (int i = 0; i < ac.OptimizedFrames.Count; i++)
            {
                m_shapeInstanceHandlers.Last().Add(new ShapeInstanceHandler(0, ac.OptimizedFrames[i]));
            }
            m_animComponents.Add(ac);
            m_animIndexes.Add(name);
        }

        /// <summary>
        /// Builds one ShapeInstanceHandler per optimized frame. innerDrawIndex in AddDraw is
        /// therefore a frame index into that list.
        /// </summary>
        public static void AddModelFromImg(string name, int framex, int framey, int numX, int numY)
        {
            Texture2D t = TextureContainer.GetTexture(name);
            AnimComponent ac = new AnimComponent(t, framex, framey, numX,numY,false);
            ac.OptimizeFrames(true, 1.0f);

            m_shapeInstanceHandlers.Add(new List<ShapeInstanceHandler>());
            for (int i = 0; i < ac.OptimizedFrames.Count; i++)
            {
                m_shapeInstanceHandlers.Last().Add(new ShapeInstanceHandler(0, ac.OptimizedFrames[i]));
            }
            m_animComponents.Add(ac);
            m_animIndexes.Add(name);
        }

        /// <summary>
        /// Uses the texture size as a single frame. The texture is fetched twice, once here and
        /// once in the overload.
        /// </summary>
        public static void AddModelFromImg(string name)
        {
            Texture2D t = TextureContainer.GetTexture(name);
            AddModelFromImg(name, t.Width, t.Height, 1, 1);
        }


        public static AnimComponent GetAnimComponent(int drawIndexA)
        {
            return m_animComponents[drawIndexA];
        }

        /// <summary>
        /// Packs the tint into the fourth column of the instance matrix, with each channel scaled
        /// from 0..255 to 0..1, for example R=255 becomes 1.0. The InstancedModel effect loaded in
        /// Game1 presumably reads it from there. Any translation or projection already stored in
        /// that column is overwritten. Both indexes throw if out of range.
        /// </summary>
        public static void AddDraw(int drawIndexA, int innerDrawIndex, Matrix transform,Color c)
        {
            transform.M14 = c.R / 255.0f;
            transform.M24 = c.G / 255.0f;
            transform.M34 = c.B / 255.0f;
            transform.M44 = 1.0f;
            m_shapeInstanceHandlers[drawIndexA][innerDrawIndex].AddRegisteredShape(transform);
        }

        /// <summary>
        /// Instances queued through AddDraw are drawn once and then cleared, so callers must re-add
        /// them every frame.
        /// </summary>
        public static void Draw(Matrix view, Matrix projection, Vector3 camPos)
        {
            for (int k = 0; k < m_shapeInstanceHandlers.Count; k++)
            {
                for (int i = 0; i < m_shapeInstanceHandlers[k].Count; i++)
                {
                    m_shapeInstanceHandlers[k][i].Draw(view, projection, camPos);
                    m_shapeInstanceHandlers[k][i].ClearList();
                }
            }
        }
    }
}
