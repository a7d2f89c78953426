// Writes the game's voxel model files with the game's own AnimComponent.SaveDefinition:
// Models/playerchar1, Models/quickCube, Tiles/backObj and Tiles/frontObj under the given folder.
// Rebuild them (from the repository root):
//   dotnet run --project tools/ModelWriter -- 002_MapTools
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using RenderLibrary;
using SceneComponents;

class Program
{
    static void Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : "002_MapTools";

        // One white voxel: QuickParticle tints it, and it stands in for enemies without a model.
        ShapeHoldingBigBox cube = new ShapeHoldingBigBox(1, 1, 1);
        cube.SetBlock(0, 0, 0, 0, Color.White);
        Save(Path.Combine(root, "Models/quickCube"), new List<ShapeHoldingBigBox> { cube });

        // A small figure, 2 deep (X, toward the camera), 8 tall (Y) and 4 wide (Z), two walk frames.
        Save(Path.Combine(root, "Models/playerchar1"), new List<ShapeHoldingBigBox> { Figure(false), Figure(true) });

        // Tiles are cubes: BasicDrawer scales them by 1 / XDim on every axis. One frame each.
        Save(Path.Combine(root, "Tiles/backObj"), new List<ShapeHoldingBigBox> { Tile(new Color(70, 70, 90), new Color(55, 55, 70)) });
        Save(Path.Combine(root, "Tiles/frontObj"), new List<ShapeHoldingBigBox> { Tile(new Color(120, 85, 50), new Color(60, 160, 60)) });
    }

    static void Save(string path, List<ShapeHoldingBigBox> frames)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            AnimComponent.SaveDefinition(writer, frames, true, 0.2f);
        }
    }

    static ShapeHoldingBigBox Figure(bool stepping)
    {
        ShapeHoldingBigBox box = new ShapeHoldingBigBox(2, 8, 4);
        for (int x = 0; x < 2; x++)
        {
            for (int z = 0; z < 4; z++)
            {
                for (int y = 3; y < 6; y++)
                    box.SetBlock(x, y, z, 0, Color.RoyalBlue);
                if (z > 0 && z < 3)
                {
                    box.SetBlock(x, 6, z, 0, Color.PeachPuff);
                    box.SetBlock(x, 7, z, 0, Color.SaddleBrown);
                }
            }
            // Legs: together in the first frame, apart in the second.
            int front = stepping ? 0 : 1;
            int back = stepping ? 3 : 2;
            for (int y = 0; y < 3; y++)
            {
                box.SetBlock(x, y, front, 0, Color.DimGray);
                box.SetBlock(x, y, back, 0, Color.DimGray);
            }
        }
        return box;
    }

    static ShapeHoldingBigBox Tile(Color body, Color top)
    {
        ShapeHoldingBigBox box = new ShapeHoldingBigBox(4, 4, 4);
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 4; y++)
                for (int z = 0; z < 4; z++)
                    box.SetBlock(x, y, z, 0, y == 3 ? top : ((x + y + z) % 2 == 0 ? body : body * 0.85f));
        return box;
    }
}
