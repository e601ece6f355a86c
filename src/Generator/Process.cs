/*
 * Defines the plain data the generator works with. Process bundles one run's integer parameters
 * and looks up its template in GeneratorState. Template holds a square grid of cells as a flat int
 * array and can render itself as a small sprite. Settings holds defaults for timing and saving.
 */
using UnityEngine;

namespace Generator
{
    public class Process
    {
        public int[] Template
        {
            get
            {
                // Reads live from GeneratorState.SavedTemplates, so templateIndex must be a valid
                // index there whenever this is read.
                return GeneratorState.SavedTemplates[templateIndex].template;
            }
        }
        public int grid, colours, bridges, multiEnds, collectionPoints, randomBlocked, templateIndex, quantity;

        public static Process Default()
        {
            Process defaultP = new Process();
            defaultP.grid = 5;
            defaultP.colours = 5;
            defaultP.bridges = 0;
            defaultP.multiEnds = 0;
            defaultP.randomBlocked = 0;
            defaultP.collectionPoints = 0;
            defaultP.templateIndex = 0;
            defaultP.quantity = 1;

            return defaultP;
        }
    }

    public struct Template
    {
        /// <summary>
        /// One entry per cell, grid by grid; zero is a free cell and any other value is blocked.
        /// </summary>
        public int[] template;
        public int grid, index;

        public Template(int[] template, int grid, int index)
        {
            this.template = template;
            this.grid = grid;
            this.index = index;
        }

        public Sprite GetIcon()
        {
            // One texel per cell; point filtering keeps cells as hard squares when scaled, and the
            // sprite pivot is its centre.
            Texture2D tex = new Texture2D(grid, grid, TextureFormat.RGB24, false);
            tex.SetPixels(GetPixelRepresentation());
            tex.Apply();
            tex.filterMode = FilterMode.Point;
            return SpriteFromTexture(tex);
        }

        static Sprite SpriteFromTexture(Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        Color[] GetPixelRepresentation()
        {
            Color[] pixels = new Color[grid * grid];
            Color freeCol = new Color(0.227f, 0.254f, 0.286f);
            Color blockedCol = new Color(0.121f, 0.133f, 0.16f);
            // SetPixels fills rows from the bottom-left, so entry i lands at column i % grid, row
            // i / grid counted upward; pixels past template.Length keep the default Color.
            for (int i = 0; i < template.Length; i++)
            {
                pixels[i] = template[i] == 0 ? freeCol : blockedCol;
            }
            return pixels;
        }

        public static Template EmptyTemplate()
        {
            Template temp;
            temp.grid = 1;
            temp.index = 0;
            temp.template = new int[1];
            return temp;
        }
    }
    
    public struct Settings
    {
        public float processTimeOut;
        public bool drawPoints, autoBatchSave, autoNormalSave;
        public string saveFolder;

        public static Settings Default()
        {
            Settings settings;
            settings.processTimeOut = -1;
            settings.drawPoints = false;
            settings.autoBatchSave = true;
            settings.autoNormalSave = false;
            settings.saveFolder = "/DevTools/ProceduralGenerator/GeneratedLevels";

            return settings;
        }
    }
}
