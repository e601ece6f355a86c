/*
 * Holds the generator's shared settings and data in static properties that load on first read and
 * save on every write. Folder paths and the give-up time are kept in PlayerPrefs. The cached
 * inputs and the template list are kept as serialised files in the config folder. No explicit load
 * or save call is needed, so callers just read or assign. SavedTemplates is read by index from
 * ViableTemplates, GetTemplateIcon and Process.Template.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace Generator
{
    public static class GeneratorState
    {
        /// <summary>
        /// Created empty on first read; assigning null makes the next read create a fresh empty
        /// list.
        /// </summary>
        private static List<Process> _processQueue;
        public static List<Process> ProcessQueue {
            get
            {
                if (_processQueue == null)
                {
                    _processQueue = new List<Process>();
                }
                return _processQueue;
            }
            set
            {
                _processQueue = value;
            }
        }

        private static string _configPath = string.Empty;
        public static string ConfigSavePath
        {
            get
            {
                // An empty cached value means not yet loaded, so the stored preference is read,
                // and an empty preference falls back to the Config folder under
                // Application.dataPath. File names such as Inputs are appended with no separator,
                // so a path set here needs its own trailing separator.
                if (string.IsNullOrEmpty(_configPath))
                {
                    string configPath = PlayerPrefs.GetString("ConfigPath");

                    string defaultPath = Application.dataPath + "/DevTools/ProceduralGenerator/Config/";
                    _configPath = string.IsNullOrEmpty(configPath) ? defaultPath : configPath;
                }
                return _configPath;
            }
            set
            {
                _configPath = value;
                PlayerPrefs.SetString("ConfigPath", _configPath);
            }
        }

        private static string _levelSavePath = string.Empty;
        public static string LevelSavePath
        {
            get
            {
                // Same lazy scheme as ConfigSavePath, but this default has no trailing slash;
                // SaveLevel adds the separator itself.
                if (string.IsNullOrEmpty(_levelSavePath))
                {
                    string savePath = PlayerPrefs.GetString("LevelSavePath");

                    string defaultPath = Application.dataPath + "/DevTools/ProceduralGenerator/GeneratedLevels";
                    _levelSavePath = string.IsNullOrEmpty(savePath) ? defaultPath : savePath;
                }
                return _levelSavePath;
            }
            set
            {
                _levelSavePath = value;
                PlayerPrefs.SetString("LevelSavePath", _levelSavePath);
            }
        }

        private static Process _cachedInputs;
        public static Process CachedInputs {
            get
            {
                // Loaded once from the Inputs file; without that file Process.Default is used, and
                // nothing is written until the setter runs.
                if (_cachedInputs == null)
                {
                    if (File.Exists(ConfigSavePath + "Inputs"))
                    {
                        _cachedInputs = FileIO.Deserialize<Process>(File.ReadAllBytes(ConfigSavePath + "Inputs"));
                    }
                    else
                    {
                        _cachedInputs = Process.Default();
                    }
                }
                return _cachedInputs;
            }
            set
            {
                _cachedInputs = value;
                // Every assignment rewrites the Inputs file, so the cached value and the file stay
                // in step.
                File.WriteAllBytes(ConfigSavePath + "Inputs", FileIO.Serialize(_cachedInputs, false));
            }
        }

        private static List<Template> _savedTemplates;
        public static List<Template> SavedTemplates
        {
            get
            {
                // With no Templates file the list starts with one single-cell EmptyTemplate, so
                // index 0, which Process.Default uses, resolves to an entry.
                if (_savedTemplates == null)
                {
                    if (File.Exists(ConfigSavePath + "Templates"))
                    {
                        _savedTemplates = FileIO.Deserialize<List<Template>>(File.ReadAllBytes(ConfigSavePath + "Templates"));
                    } else
                    {
                        _savedTemplates = new List<Template> { Template.EmptyTemplate() };
                    }
                }
                return _savedTemplates;
            }
        }

        /// <summary>
        /// Appends in memory, then rewrites the whole Templates file, so the file matches the list
        /// after each call.
        /// </summary>
        public static void AddSaveTemplate(Template template)
        {
            SavedTemplates.Add(template);
            File.WriteAllBytes(ConfigSavePath + "Templates", FileIO.Serialize(SavedTemplates, false));
        }

        /// <summary>
        /// Returns positions in SavedTemplates whose grid equals gridSize: grids [1, 5, 5] with
        /// gridSize 5 give [1, 2], and no match gives an empty list.
        /// </summary>
        public static List<int> ViableTemplates(int gridSize)
        {
            List<int> viableTemplates = new List<int>();
            for (int i = 0; i < SavedTemplates.Count; i++)
            {
                if (SavedTemplates[i].grid == gridSize)
                {
                    viableTemplates.Add(i);
                }
            }
            return viableTemplates;
        }

        //UI SETTINGS
        private static float puzzleStartTime;
        public static bool Batching = false;
        public static float StartTime;
        public static int PuzzlesCompleted = 0;
        public static int PuzzlesSkipped = 0;

        public static System.Action<Process> OnLevelEntered;

        public static void SaveLevel(PuzzleData puzzle)
        {
            byte[] serialisedPuzzle = FileIO.Serialize(puzzle, false);
            // The number is the count of files of any type already in the folder: three existing
            // files give Puzzle 3.bytes.
            int currentNumber = Directory.GetFiles(LevelSavePath).Length;
            File.WriteAllBytes(string.Format("{0}/Puzzle {1}.bytes", LevelSavePath, currentNumber), serialisedPuzzle);
            Debug.Log("Saved Puzzle to: " + string.Format("{0}/Puzzle {1}.bytes", LevelSavePath, currentNumber));
        }

        private static int _giveUpTime = -1;
        public static int GiveUpTime
        {
            get
            {
                // Starts at -1 so the first read loads the preference. A missing or non-positive
                // stored value becomes 1. Setting a value below 1 stores it, so the next read
                // reloads it and also returns 1.
                if (_giveUpTime < 1)
                {
                    int storedTime = PlayerPrefs.GetInt("giveUpTime");
                    _giveUpTime = storedTime < 1 ? 1 : storedTime;
                }
                return _giveUpTime;
            }
            set
            {
                _giveUpTime = value;
                PlayerPrefs.SetInt("giveUpTime", _giveUpTime);
            }
        }

        public static Sprite GetTemplateIcon(int index)
        {
            // An index past the end gives null; each call builds a new texture and sprite.
            if (SavedTemplates.Count > index)
            {
                return SavedTemplates[index].GetIcon();
            }
            return null;
        }
    }
}
