/*
 * Loads level data from CSV files into game structures. Each Read method opens a CSVReader and
 * pulls rows with GetCSVLine until it returns null, turning them into textures, backgrounds, model
 * settings, missions, walk limits or placed game objects. Textures go straight into
 * LevelController.TextureData and map objects into LevelController.GameObjects, while the other
 * results go into collections the caller passes by ref. ReadMap looks up grid cells in the models
 * dictionary that ReadObjects fills. Any exception stops the rest of that file and is caught
 * inside the method, leaving rows already added in place.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Misc;
using System.Linq;
using System.Text.RegularExpressions;

namespace DrMazing
{
    public class LevelReader
    {
        /// <summary>
        /// When this is false, ReadMap places nothing for cells holding "H2", so set it with
        /// SetIsTwoPlayers before calling ReadMap.
        /// </summary>
        private bool _isTwoPlayers;

        public LevelReader()
        {
            _isTwoPlayers = false;
        }

        public void SetIsTwoPlayers(bool isTwoPlayers)
        {
            _isTwoPlayers = isTwoPlayers;
        }

        /// <summary>
        /// Each row is name, asset path, width, height, then optional name=a=b or name=a=b=c
        /// entries. Width and height parse with Settings.Culture.NumberFormat, so the decimal
        /// separator follows that culture.
        /// </summary>
        public void ReadTextures(string file)
        {
            CSVReader reader = null;
            try
            {
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            ObjectTextureData textureData = new ObjectTextureData();
                            textureData.TextureName = line[0];

                            //second string is file location
                            //its loaded form level controller to preserve the initial textures when switching levels
                            if (DisplayManager.PlayerMapping.ContainsKey(textureData.TextureName))
                            {
                                // A mapped value containing the texture name followed by
                                // "Animation" marks a frame-animation entry, which loads the row's
                                // own path instead. For name "Hero" mapped to
                                // "HeroAnimationSheet", line[1] is loaded, while a mapping to
                                // "HeroBlue" loads "HeroBlue".
                                if (!DisplayManager.PlayerMapping[textureData.TextureName].Contains(textureData.TextureName + "Animation")) // Frame Animation items
                                {
                                    textureData.Texture = LevelController.Content.Load<Texture2D>(DisplayManager.PlayerMapping[textureData.TextureName]);
                                }
                                else
                                {
                                    textureData.Texture = LevelController.Content.Load<Texture2D>(line[1]);
                                }
                            }
                            else
                            {
                                textureData.Texture = LevelController.Content.Load<Texture2D>(line[1]);
                            }

                            textureData.Dimensions = new Vector2(float.Parse(line[2], Settings.Culture.NumberFormat), float.Parse(line[3], Settings.Culture.NumberFormat));

                            // Columns from index 4 on become TextureInfo entries keyed by the text
                            // before the first '='. A key already seen in the row is ignored, and
                            // entries with other than two or three numbers are dropped.
                            for (int i = 4; i < line.Count<string>(); i++)
                            {
                                string[] nameSplit = line[i].Split('=');
                                if (!textureData.TextureInfo.ContainsKey(nameSplit[0]))
                                {
                                    if (nameSplit.Count<string>() == 3)
                                    {
                                        // With only two numbers the third slot defaults to 0, so
                                        // "walk=3=8" stores [3, 8, 0]. A part that is not an
                                        // integer throws and ends reading of the whole file.
                                        int[] val = { int.Parse(nameSplit[1]), int.Parse(nameSplit[2]), 0 };
                                        textureData.TextureInfo.Add(nameSplit[0], val);
                                    }
                                    if (nameSplit.Count<string>() == 4)
                                    {
                                        int[] val = { int.Parse(nameSplit[1]), int.Parse(nameSplit[2]), int.Parse(nameSplit[3]) };
                                        textureData.TextureInfo.Add(nameSplit[0], val);
                                    }
                                }
                            }

                            // The texture is loaded before this check, but only the first row for
                            // a given name is stored, and later rows with that name are dropped.
                            if ((!LevelController.TextureData.ContainsKey(line[0])))
                            {
                                LevelController.TextureData.Add(line[0], textureData);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Each row is parsed by BackgroundSettings.Read with the level content manager. A setting
        /// for which Contains already reports true is not added again.
        /// </summary>
        public void ReadBackgrounds(ref List<BackgroundSettings> backgrounds, string file)
        {
            CSVReader reader = null;
            try
            {
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            BackgroundSettings background = new BackgroundSettings();
                            background.Read(line, LevelController.Content);
                            if (!backgrounds.Contains(background))
                            {
                                backgrounds.Add(background);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the other readers, this one writes a failure to the console with its
                // stack trace before swallowing it.
                Console.Out.WriteLine(e.StackTrace + " " + e.Message);
            }
        }


        /// <summary>
        /// Rows are handled the same way as in ReadBackgrounds, but failures are swallowed without
        /// any output.
        /// </summary>
        public void ReadForegrounds(ref List<BackgroundSettings> foregrounds, string file)
        {
            CSVReader reader = null;
            try
            {
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            BackgroundSettings foreground = new BackgroundSettings(); 
                            foreground.Read(line, LevelController.Content);
                            if (!foregrounds.Contains(foreground))
                            {
                                foregrounds.Add(foreground);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        public void ReadObjects(ref Dictionary<string, ModelSettings> models, string file)
        {
            CSVReader reader = null;
            try
            {
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            // The duplicate check uses the row's first column, but the entry is
                            // stored under sm.MapId. If that key is already present,
                            // Dictionary.Add throws and the catch ends reading of the remaining
                            // rows.
                            if (!models.ContainsKey(line[0]))
                            {
                                ModelSettings sm = new ModelSettings();
                                sm.Read(line);
                                models.Add(sm.MapId, sm);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Columns are id, text, image name, boss flag and falling-ship flag. The flags go through
        /// bool.Parse, so they must read "True" or "False" in any letter case, and the image loads
        /// from the MissionImageData folder. A repeated id keeps its first row.
        /// </summary>
        public void ReadMissions(ref Dictionary<string, MissionData> missionDataItems, string file)
        {
            CSVReader reader = null;
            try
            {
                int count = 0;
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            if (!missionDataItems.ContainsKey(line[0]))
                            {
                                MissionData md = new MissionData();
                                md.IsViewed = false;
                                md.MissionId = line[0];
                                md.MissionText = line[1];

                                md.QueueBoss = bool.Parse(line[3]);
                                md.QueueFallingShip = bool.Parse(line[4]);

                                md.face = LevelController.Content.Load<Texture2D>("MissionImageData\\" + line[2]);

                                missionDataItems.Add(md.MissionId, md);
                            }

                            count++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Every cell is expected as "up|down|left|right". A fresh WalkBoundaries replaces the
        /// caller's object for each cell, so the last cell in the file wins, and a cell without
        /// exactly four parts leaves all four limits at 0.
        /// </summary>
        public void ReadBoundaries(ref WalkBoundaries walkBoundaries, string file)
        {
            CSVReader reader = null;
            try
            {
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        if (line != null)
                        {
                            for (int index = 0; index < line.Length; ++index)
                            {
                                walkBoundaries = new WalkBoundaries();
                                string[] limits = line[index].Split(new char[] { '|' });
                                if (limits.Count<string>() == 4)
                                {
                                    // For the cell "0|600|0|800" this gives up 0, down 600, left 0
                                    // and right 800.
                                    walkBoundaries.UpLimit = int.Parse(limits[0]);
                                    walkBoundaries.DownLimit = int.Parse(limits[1]);
                                    walkBoundaries.LeftLimit = int.Parse(limits[2]);
                                    walkBoundaries.RightLimit = int.Parse(limits[3]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Treats the file as a grid in which each non-"0" cell names a model. A cell is placed at
        /// x = column * 100, and rowCount counts from 1 because it is incremented before its row is
        /// processed.
        /// </summary>
        public void ReadMap(Dictionary<string, ModelSettings> models, ref Dictionary<string, Vector2> missionPlacement, ref Camera2D camera, string file)
        {
            CSVReader reader = null;
            try
            {
                // This counter rises once for every non-"0" cell, including cells that end up
                // placing nothing, so the first value passed to GameObject2D is 101 and later
                // values can have gaps.
                int objectCount = 100;
                int rowCount = 0;
                using (reader = new CSVReader(file))
                {
                    string[] line;
                    while ((line = reader.GetCSVLine()) != null)
                    {
                        ++rowCount;
                        if (line != null)
                        {
                            for (int column = 0; column < line.Length; ++column)
                            {
                                string s = line[column];
                                if (s != "0" && s != null)
                                {
                                    ++objectCount;
                                    // The pattern is unanchored and case-insensitive, so any cell
                                    // containing M or m followed by a digit, such as "m12", takes
                                    // the mission branch.
                                    if (Regex.IsMatch(s, @"M\d+", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline))
                                    {
                                        // A mission cell is placed only the first time its text
                                        // appears. models[s] throws if the key is absent, which
                                        // ends the map read through the catch.
                                        if (!missionPlacement.ContainsKey(s))
                                        {
                                            ModelSettings ms = new ModelSettings();
                                            ms = models[s];
                                            // Missions sit at y = 150 + rowCount * 100, so column
                                            // 3 of the second row gives (300, 350), ten pixels
                                            // lower than an ordinary object in the same cell.
                                            Vector2 start = new Vector2(column * 100, 150 + rowCount * 100);
                                            missionPlacement.Add(s, start);
                                            IGameObject2D obj = new GameObject2D(start, objectCount, ms);
                                            // The shared GameObjects list is locked while adding,
                                            // so any other code touching it must lock the same
                                            // list.
                                            lock (LevelController.GameObjects)
                                            {
                                                LevelController.GameObjects.Add(obj);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Unknown keys are skipped here without an exception,
                                        // unlike in the mission branch.
                                        if (!string.IsNullOrEmpty(s) && models.ContainsKey(s))
                                        {
                                            ModelSettings ms = models[s];
                                            if (ms != null)
                                            {
                                                Vector2 start = new Vector2(column * 100, 140 + rowCount * 100);
                                                if (_isTwoPlayers || s != "H2")
                                                {
                                                    IGameObject2D obj = new GameObject2D(start, objectCount, ms);
                                                    // The camera follows the model whose DisplayName is
                                                    // "hero". If several are placed, the last one sets
                                                    // the final camera position.
                                                    if (ms.DisplayName == "hero")
                                                    {
                                                        camera.SetPosition(obj.CameraPosition);
                                                    }
                                                    lock (LevelController.GameObjects)
                                                    {
                                                        LevelController.GameObjects.Add(obj);
                                                    }
                                                }
                                            }
                                            ms = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
