/*
 * Each test boots without starting the game and opens a developer screen through
 * Player.Program.OpenScreen, as the player's --screen option does. It then runs two frames so the
 * screen sets itself up before the test looks for its components. The editor test drives
 * GridEditorControl and taps on cells; the viewer tests step through or rewrite level files and
 * check the drawn grid, the file name label and the saved file. Tests that write levels first
 * point Application.dataPath at their own data folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The developers' screens, opened as the player's --screen opens them: the level editor and the generated levels.
    /// </summary>
    public class DevScreenTests
    {
        [Fact]
        public void The_editor_refuses_a_start_point_on_an_occupied_square_and_takes_one_on_a_freed_square()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                Player.Program.OpenScreen("GridEditor");
                Engine.Run(2);
                GridEditorControl control = Object.FindObjectOfType<GridEditorControl>();
                // Map, quest and level 0 pick the level that LoadLevel reads; it has two lines.
                control.gridEditorUI.map.text = "0";
                control.gridEditorUI.quest.text = "0";
                control.gridEditorUI.level.text = "0";
                control.LoadLevel();
                EditorGridInfo info = control.editorGridInfo;
                Assert.Equal(2, info.Lines.Count);

                // After SwitchID and a tap on cell 0,2, DeleteLine leaves one line; AddLine then
                // adds the second line whose start point is checked below.
                control.SwitchID();
                GameHost.Tap(GameHost.Cells(0, 2)[0]);
                control.DeleteLine();
                Assert.Single(info.Lines);
                control.AddLine();

                control.AddStartPoint();
                GameHost.Tap(GameHost.Cells(1, 1)[0]);
                Assert.Null(info.Lines[1].startPoint);
                Assert.Equal(0, Grid.Get(1, 1).GetComponent<EditorGridSquare>().lineId);

                control.AddStartPoint();
                GameHost.Tap(GameHost.Cells(1, 2)[0]);
                Assert.Equal(Grid.Get(1, 2).GetComponent<EditorGridSquare>(), info.Lines[1].startPoint);
                Assert.Equal(1, info.Lines[1].startPoint.lineId);
            });
        }

        [Fact]
        public void The_viewer_opens_on_the_first_generated_level_and_steps_to_the_next()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                Player.Program.OpenScreen("GridViewer");
                Engine.Run(2);
                UnityEngine.UI.Text fileName = GameObject.Find("FileName").GetComponent<UnityEngine.UI.Text>();
                // The label shows the index and the file name, both 0 for the first generated
                // level.
                Assert.Equal("Index: 0 Puzzle 0.bytes", fileName.text);
                Assert.True(Puzzle.Instance.RequiredPoints > 0);

                Object.FindObjectOfType<GridViewerPanel>().OffsetPuzzle(1);
                Engine.Run(2);
                Assert.Equal("Index: 1 Puzzle 1.bytes", fileName.text);

                // Puzzle 1's lines cross at 2,2 on a bridge; the next puzzle's 5x5 grid is drawn without it.
                Assert.Equal(27, Object.FindObjectsOfType<GridElement>().Length);
                Object.FindObjectOfType<GridViewerPanel>().OffsetPuzzle(1);
                Engine.Run(2);
                Assert.Equal("Index: 2 Puzzle 2.bytes", fileName.text);
                // 25 is one element for each square of the 5x5 grid.
                Assert.Equal(25, Object.FindObjectsOfType<GridElement>().Length);
                Assert.Empty(Engine.Exceptions);
            });
        }

        [Fact]
        public void The_viewer_draws_a_level_wider_than_high_in_its_cells_and_saves_one_of_seven_lines()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                Player.Program.OpenScreen("GridViewer");
                Engine.Run(2);
                GridViewerPanel panel = Object.FindObjectOfType<GridViewerPanel>();

                // Seven two-cell lines down the lower rows of a 7x3 grid; the top row is left empty, so blocked.
                PuzzleData level = new PuzzleData { moves = 7, time = 90, gridSize = new IntVector2(7, 3), isTutorial = "" };
                level.lineData = new List<List<IntVector2>>();
                level.spriteIds = new List<int>();
                // Line x runs from (x,1) to (x,2) and uses sprite id x, so each line's sprites can
                // be told apart below.
                for (int x = 0; x < 7; x++)
                {
                    level.lineData.Add(new List<IntVector2> { new IntVector2(x, 1), new IntVector2(x, 2) });
                    level.spriteIds.Add(x);
                }
                level.collectionItems = new List<CollectionItem>();
                // The folder is moved only after the screen has loaded, so its assets came from
                // the source folder and only levels use the test's folder.
                string folder = ViewerFolder();
                File.WriteAllBytes(folder + "Puzzle 0.bytes", FileIO.Serialize(level, false));

                // An offset of 0 reloads the current index, 0, which now reads the file written
                // above.
                panel.OffsetPuzzle(0);
                Engine.Run(2);
                // Global sprite 0 is expected on the empty top row; in column x, row 1 gets line
                // x's StartDown sprite and row 2 its StartUp sprite.
                Sprite bramble = GridSprites.Instance.GetGlobalSprite(0);
                for (int x = 0; x < 7; x++)
                {
                    Assert.Equal(bramble, Grid.Get(x, 0).node.Sprite.sprite);
                    Assert.Equal(GridSprites.Instance.GetSprite(x, SpriteDefinitions.SpriteTypes.StartDown), Grid.Get(x, 1).node.Sprite.sprite);
                    Assert.Equal(GridSprites.Instance.GetSprite(x, SpriteDefinitions.SpriteTypes.StartUp), Grid.Get(x, 2).node.Sprite.sprite);
                }

                Object.FindObjectOfType<GridViewer>().SavePuzzle();
                // SavePuzzle writes level15.bytes into the redirected folder; the saved level must
                // keep all seven lines and their sprite ids in order.
                PuzzleData saved = FileIO.Deserialize<PuzzleData>(File.ReadAllBytes(folder + "level15.bytes"));
                Assert.Equal(7, saved.lineData.Count);
                Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 5, 6 }, saved.spriteIds);
                Assert.Empty(Engine.Exceptions);
            });
        }

        /// <summary>
        /// Points the viewer at an empty level folder of the test's own, once the screen has loaded its assets.
        /// </summary>
        private static string ViewerFolder()
        {
            Application.dataPath = GameHost.DataFolder;
            string folder = GameHost.DataFolder + "/DevTools/ProceduralGenerator/GeneratedLevels/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void KillDuplicatePuzzles_deletes_a_level_with_the_same_lines_as_another()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                // The shipped folder is read before dataPath is moved, so it still points at the
                // source folder that Boot set.
                string shipped = Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels/";
                Application.dataPath = GameHost.DataFolder;
                string folder = GameHost.DataFolder + "/DevTools/ProceduralGenerator/GeneratedLevels/";
                Directory.CreateDirectory(folder);
                File.Copy(shipped + "Puzzle 0.bytes", folder + "Puzzle 0.bytes");
                File.Copy(shipped + "Puzzle 1.bytes", folder + "Puzzle 1.bytes");
                // Puzzle 2 is a copy of Puzzle 0, so the folder holds one duplicate pair.
                File.Copy(shipped + "Puzzle 0.bytes", folder + "Puzzle 2.bytes");

                new GameObject("Tools").AddComponent<KillDuplicatePuzzles>();
                Engine.Run(2);
                // Two of the three files remain and Puzzle 1 is among them; which copy of Puzzle 0
                // is deleted is not checked.
                Assert.Equal(2, Directory.GetFiles(folder, "*.bytes").Length);
                Assert.True(File.Exists(folder + "Puzzle 1.bytes"));
            });
        }
    }
}
