/*
 * Holds an animation as a list of voxel frames (ShapeHoldingBigBox) and, optionally, mesh versions
 * of them (ProcessedCubeShape). Frames come from a run-length binary stream, from a sprite sheet
 * one voxel deep, or from a given list. SaveDefinition writes the same stream layout the reader
 * consumes, after cropping every frame to the union of their filled boxes. OptimizeFrame builds a
 * frame's mesh and, unless told to keep it, nulls the voxel frame, so Frames can hold nulls
 * afterwards.
 */
using System;
using System.Collections.Generic;
using RenderLibrary;
using Renderer;
using Renderer3D;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Primitives3D;


namespace SceneComponents
{
  public class AnimComponent
  {
    /// <summary>
    /// Megabytes estimated per voxel per frame, compared with GC memory in MB. For example,
    /// 10×10×10 voxels over 4 frames ≈ 0.137 MB.
    /// </summary>
    public const float BLOCK_MEM_SIZE = 0.00003433F;
    public const float MAX_MEM_USABLE = 220;
    List<ShapeHoldingBigBox> m_frames;
    List<ProcessedCubeShape> m_framesOpt;

    public int XDim;
    public int YDim;
    public int ZDim;

    public bool Repeats{get;set;}
    public float FrameWaitTime { get; set; }

    public bool Invalidated { get; set; }

    public AnimComponent(BinaryReader reader, bool unModifiableOptimized, bool canInvalidate)
    {

      // The format marker written as 0 by SaveDefinition; it is read and not used.
      int frames = reader.ReadInt32();
      int numFrames = reader.ReadInt32();
      Repeats = reader.ReadBoolean();
      FrameWaitTime = reader.ReadSingle();
      int xdim = reader.ReadInt32();
      int ydim = reader.ReadInt32();
      int zdim = reader.ReadInt32();

      m_frames = new List<ShapeHoldingBigBox>();
      m_framesOpt = null;
     

      float newMemSize = xdim * ydim * zdim * numFrames * BLOCK_MEM_SIZE;
      // Passing true forces a collection before measuring, so this check can pause.
      float usedMemory = System.GC.GetTotalMemory(true) / 1000.0F / 1000.0F;
      // When the load would push the estimate past 220 MB, no frame data is read: the reader stays
      // just after the header, m_frames stays empty, and only the dimensions are set.
      if (canInvalidate && usedMemory + newMemSize > MAX_MEM_USABLE)
      {
        Invalidated = true;
      }
      else
      {
        
        for (int f = 0; f < numFrames; f++)
        {
          m_frames.Add(new ShapeHoldingBigBox(xdim, ydim, zdim));
          int numRemaining = xdim * ydim * zdim;
          int iter = 0;
          // Each run is an int count and a type byte, where 0 means empty cells and n means type n
          // − 1 followed by R, G, B. For example, (5, 3, r, g, b) fills 5 cells from iter with
          // type 2. Reading stops once the counts cover x·y·z cells.
          while (numRemaining > 0)
          {
            int numSame = reader.ReadInt32();
            byte val = reader.ReadByte();
            if (val > 0)
            {
              Color col = new Color((int)reader.ReadByte(), (int)reader.ReadByte(), (int)reader.ReadByte());
              m_frames.Last().FillArea(iter, numSame, (byte)(val - 1), col);
            }
            numRemaining -= numSame;
            iter += numSame;
          }
          if (unModifiableOptimized)
          {
            if (m_framesOpt == null)
            {
              m_framesOpt = new List<ProcessedCubeShape>();
            }
            // A placeholder slot so OptimizeFrame can assign index f.
            m_framesOpt.Add(null);
            OptimizeFrame(f, false, 1);
          }
        }
      }

      XDim = xdim;
      YDim = ydim;
      ZDim = zdim;
    }

    public AnimComponent(Texture2D tex, int width, int height, int framesX, int framesY, bool unModifiableOptimized)
    {
      // The sheet is framesX by framesY cells of width × height pixels. Each frame becomes 1 voxel
      // thick, with pixel rows along Y and columns along Z.
      int frames = framesY * framesX; 
      Repeats = true;
      FrameWaitTime = 0.2F;
      int xdim = 1;
      int ydim = height;
      int zdim = width;

      m_frames = new List<ShapeHoldingBigBox>();
      m_framesOpt = null;

      Color[] d = new Color[width * height * framesX * framesY];
      tex.GetData<Color>(d, 0, width * height * framesX * framesY);

      for (int f = 0; f < frames; f++)
      {
        m_frames.Add(new ShapeHoldingBigBox(xdim, ydim, zdim));
        int numRemaining = ydim*zdim;
        int iter = 0;
        // The index skips earlier cell rows, earlier cells in this row, then whole texture rows
        // for the pixel row.
        int frameRow = f / framesX;
        int frameCol = f % framesX;
        while (numRemaining > 0)
        {
          // For example, with framesX = 2 and width = 22, frame 1 at iter 23 reads 22 + 1 + 0 +
          // 44·1 = 67.
          Color col = d[frameCol*width + (iter%width) + frameRow * framesX * width*height + framesX*width*(iter / width)];
          if (col.A > 0)
          {
            // Flipped so the texture's top row gets the highest Y and its left column the highest
            // Z. Pixels with zero alpha stay empty.
            m_frames.Last().SetBlock(0, ydim - 1 - iter / zdim, zdim - 1 - iter % zdim, 0, col);
          }
          // One pixel per step; this path uses no run-length data.
          int numSame = 1;
          numRemaining -= numSame;
          iter += numSame;
        }
        if (unModifiableOptimized)
        {
          if (m_framesOpt == null)
          {
            m_framesOpt = new List<ProcessedCubeShape>();
          }
          m_framesOpt.Add(null);
          OptimizeFrame(f, false, 1);
        }
      }
      XDim = xdim;
      YDim = ydim;
      ZDim = zdim;
    }

    public AnimComponent(List<ShapeHoldingBigBox> boxes, float frameWaitTime, bool repeats)
    {
      FrameWaitTime = frameWaitTime;
      Repeats = repeats;
      m_frames = boxes;
      m_framesOpt = null;
      // Needs a non-empty list, since the dimensions come from the first frame.
      XDim = m_frames[0].XDim;
      YDim = m_frames[0].YDim;
      ZDim = m_frames[0].ZDim;
    }


    public void OptimizeFrame(int i, bool maintainOriginal, Vector3 scale, bool onlyFront)
    {
      // An empty frame gets a null mesh slot, so readers of OptimizedFrames may meet nulls.
      if (m_frames[i].Empty)
      {
        m_framesOpt[i] = null;
      }
      else
      {
        m_framesOpt[i] = new ProcessedCubeShape(SceneRenderer.GetGraphicsDevice(), m_frames[i], scale, onlyFront);
      }
      if (!maintainOriginal)
      {
        // Once dropped, the voxel frame is gone, so building this index again needs
        // maintainOriginal to have been true.
        m_frames[i] = null;
      }
    }

    public void OptimizeFrame(int i, bool maintainOriginal, float scale)
    {
      OptimizeFrame(i, maintainOriginal, new Vector3(scale), false);
    }

    public void OptimizeFrames(bool maintainOriginal, float scale)
    {
      OptimizeFrames(maintainOriginal, new Vector3(scale), false);
    }

    public void OptimizeFrames(bool maintainoriginal, Vector3 scale, bool onlyFront)
    {
      // Does nothing if a mesh list already exists, including one built by a constructor.
      if (m_framesOpt == null)
      {
        m_framesOpt = new List<ProcessedCubeShape>();
        for (int i = 0; i < m_frames.Count;i++)
        {
          m_framesOpt.Add(null);
          OptimizeFrame(i, maintainoriginal, scale, onlyFront);
        }
      }
    }

    public List<ShapeHoldingBigBox> Frames
    {
      get
      {
        return m_frames;
      }
    }

    public List<ProcessedCubeShape> OptimizedFrames
    {
      get
      {
        return m_framesOpt;
      }
    }


    //Method which saves this AnimShape using the given writer and scheme.
    public static void SaveDefinition(BinaryWriter writer, List<ShapeHoldingBigBox> frames, bool repeats, float frameTime)
    {
      // One union box for all frames, so every extracted frame has the same size and one header
      // size fits them all.
      BoundingBox rect = GetCommonRect(frames);

      writer.Write(0); //SAVING IN NEW 2.0 FORM. YEAH!
      writer.Write(frames.Count);
      writer.Write(repeats);
      writer.Write(frameTime);

      List<ShapeHoldingBigBox> boxes = new List<ShapeHoldingBigBox>();
      //First we extract the shapes and save the sizes.
      for (int i = 0; i < frames.Count; i++)
      {
        boxes.Add(frames[i].ExtractShape(rect));
      }

      writer.Write(boxes[0].XDim);
      writer.Write(boxes[0].YDim);
      writer.Write(boxes[0].ZDim);

      //Now we can save them (MEATY BIT!)
      for (int i = 0; i < frames.Count; i++)
      {
        SaveFrame(writer, boxes[i]); //And, shove the bloody thing in the jape.
      }
    }
  
    //Saves a sinle frome to the given writer.
    public static void SaveFrame(BinaryWriter writer, ShapeHoldingBigBox frame)
    {
      //First, do a preliminary bit of reading to see how much space we need
      List<byte> blockTypes = new List<byte>();
      List<Color> blockCols = new List<Color>();
      List<int> numBlocks = new List<int>();
      int lastSame = 0;
      byte lastType = 0;
      Color? lastCol = null;
      // Scans with z outermost and x innermost, merging consecutive cells into runs.
      for (int z = 0; z < frame.ZDim; z++)
      {
        for (int y = 0; y < frame.YDim; y++)
        {
          for (int x = 0; x < frame.XDim; x++)
          {
            byte? blockType = frame.GetBlockType(x, y, z);
            byte myType = 0;
            Color myColor = new Color();
            if (blockType != null)
            {
              // Shifted by one so 0 can mark an empty cell; the reader subtracts the one back.
              myType = (byte)(blockType + 1);
              myColor = (Color)frame.GetBlockColor(x, y, z);
            }
      
            //If the type is the same as the last, increment the last
            if (myType == lastType)
            {
              // A run continues only if the type matches and the cells are both empty or have the
              // same colour. For example, three red cells then a blue one of the same type give a
              // run of 3, then a new run.
              if ((lastCol == null && myType == 0) || (lastCol != null && ((Color)lastCol) == myColor))
              {
                lastSame++;
                continue;
              }
            }

            //If the type is different
            //  Write down the last ones
            if (lastSame > 0)
            {
              numBlocks.Add(lastSame);
              blockTypes.Add(lastType);
              if (lastType > 0)
              {
                blockCols.Add((Color)lastCol);
              }
            }
            lastType = myType;
            if (myType == 0)
            {
              lastCol = null;
            }
            else
            {
              lastCol = myColor;
            }
            lastSame = 1;

          }
        }
      }
      //If the last series is still unfulfilled
      if (lastSame > 0)
      {
        numBlocks.Add(lastSame);
        blockTypes.Add(lastType);
        if (lastType > 0)
        {
          blockCols.Add((Color)lastCol);
        }
      }     

      //Now write down the full list of writable numbers.
      int myColNum = 0;
      // Colours are stored only for non-empty runs, so they need their own counter rather than i.
      for (int i = 0; i < blockTypes.Count; i++)
      {
        writer.Write(numBlocks[i]);
        writer.Write(blockTypes[i]);
        if (blockTypes[i] > 0)
        {
          writer.Write(blockCols[myColNum].R);
          writer.Write(blockCols[myColNum].G);
          writer.Write(blockCols[myColNum].B);
          myColNum++;
        }
      }

    }



    public static BoundingBox GetCommonRect(List<ShapeHoldingBigBox> frames)
    {
      // Starts from frame 0's filled box and widens each bound to cover every other frame.
      BoundingBox rect = frames[0].GetFilledRect();
      for (int i = 1; i < frames.Count; i++)
      {
        BoundingBox newRect = frames[i].GetFilledRect();
        if (newRect.Min.X < rect.Min.X)
        {
          rect.Min.X = newRect.Min.X;
        }
        if (newRect.Min.Y < rect.Min.Y)
        {
          rect.Min.Y = newRect.Min.Y;
        }
        if (newRect.Min.Z < rect.Min.Z)
        {
          rect.Min.Z = newRect.Min.Z;
        }

        if (newRect.Max.X > rect.Max.X)
        {
          rect.Max.X = newRect.Max.X;
        }
        if (newRect.Max.Y > rect.Max.Y)
        {
          rect.Max.Y = newRect.Max.Y;
        }
        if (newRect.Max.Z > rect.Max.Z)
        {
          rect.Max.Z = newRect.Max.Z;
        }
      }
      if (rect.Min.X > rect.Max.X) //Nothing filled, collapse the box to a single point.
      {
        rect.Max.X = 1;
        rect.Min.X = 1;
        rect.Max.Y = 1;
        rect.Min.Y = 1;
        rect.Max.Z = 1;
        rect.Min.Z = 1;
      }
      return rect;
    }
  }
}
