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
                control.gridEditorUI.map.text = "0";
                control.gridEditorUI.quest.text = "0";
                control.gridEditorUI.level.text = "0";
                control.LoadLevel();
                EditorGridInfo info = control.editorGridInfo;
                Assert.Equal(2, info.Lines.Count);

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
                Assert.Equal("Index: 0 Puzzle 0.bytes", fileName.text);
                Assert.True(Puzzle.Instance.RequiredPoints > 0);

                Object.FindObjectOfType<GridViewerPanel>().OffsetPuzzle(1);
                Engine.Run(2);
                Assert.Equal("Index: 1 Puzzle 1.bytes", fileName.text);
                Assert.Empty(Engine.Exceptions);
            });
        }

        [Fact]
        public void KillDuplicatePuzzles_deletes_a_level_with_the_same_lines_as_another()
        {
            Isolated.Run(() =>
            {
                GameHost.Boot(false);
                string shipped = Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels/";
                Application.dataPath = GameHost.DataFolder;
                string folder = GameHost.DataFolder + "/DevTools/ProceduralGenerator/GeneratedLevels/";
                Directory.CreateDirectory(folder);
                File.Copy(shipped + "Puzzle 0.bytes", folder + "Puzzle 0.bytes");
                File.Copy(shipped + "Puzzle 1.bytes", folder + "Puzzle 1.bytes");
                File.Copy(shipped + "Puzzle 0.bytes", folder + "Puzzle 2.bytes");

                new GameObject("Tools").AddComponent<KillDuplicatePuzzles>();
                Engine.Run(2);
                Assert.Equal(2, Directory.GetFiles(folder, "*.bytes").Length);
                Assert.True(File.Exists(folder + "Puzzle 1.bytes"));
            });
        }
    }
}
