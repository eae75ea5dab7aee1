/*
 * Keeps player settings and progress as key=value lines in one text file under the persistent data
 * path. The file is read lazily into a static dictionary on first access and read again if the
 * path changes. Every setter writes the whole file back. Integer getters default to 0 for plain
 * keys and to -1 for keys under the common. prefix. DeleteAllProperty drops the keys without that
 * prefix from memory only, so the file changes with the next save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Профиль игрока: свойства прогресса и общие настройки в одном файле
    /// </summary>
    public static class ProfileManager
    {
        const string commonPrefix = "common.";

        static Dictionary<string, string> properties;
        static string loadedPath;

        static string ProfilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "profile.txt"); }
        }

        static Dictionary<string, string> Properties
        {
            get
            {
                // loadedPath records which file filled the cache, so a different
                // persistentDataPath forces a fresh read.
                if (properties == null || loadedPath != ProfilePath)
                {
                    loadedPath = ProfilePath;
                    properties = new Dictionary<string, string>();
                    if (File.Exists(loadedPath))
                        foreach (var line in File.ReadAllLines(loadedPath))
                        {
                            // Only the first '=' splits the line, so 'a=b=c' gives key 'a' and
                            // value 'b=c'. Lines with no '=' or a leading '=' are skipped, and a
                            // later duplicate key overwrites an earlier one.
                            int split = line.IndexOf('=');
                            if (split > 0)
                                properties[line.Substring(0, split)] = line.Substring(split + 1);
                        }
                }
                return properties;
            }
        }

        public static DIFFICULTY_NAMES CurrentProfileDifficulty
        {
            // Enum.Parse is case-sensitive here and throws on a stored name that is not a
            // DIFFICULTY_NAMES member.
            get { return (DIFFICULTY_NAMES)Enum.Parse(typeof(DIFFICULTY_NAMES), GetString("Difficulty", "NORMAL")); }
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Properties.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Properties[key] = value;
            SaveProfile();
        }

        public static int GetProperty(string key)
        {
            // int.Parse throws if the stored value is not an integer.
            return int.Parse(GetString(key, "0"));
        }

        public static void SetProperty(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static int GetCommonProperty(string key)
        {
            return int.Parse(GetString(commonPrefix + key, "-1"));
        }

        public static void SetCommonProperty(string key, int value)
        {
            SetProperty(commonPrefix + key, value);
        }

        public static int GetLevelMedal(int level)
        {
            return GetProperty(string.Format("level{0}_medal", level));
        }

        /// <summary>
        /// Удаляет весь прогресс профиля, общие настройки остаются
        /// </summary>
        public static void DeleteAllProperty()
        {
            // The keys are copied with ToList first, because removing entries while enumerating
            // the dictionary would throw.
            foreach (var key in Properties.Keys.Where(k => !k.StartsWith(commonPrefix)).ToList())
                Properties.Remove(key);
        }

        public static bool IsExist()
        {
            return File.Exists(ProfilePath);
        }

        public static void SaveProfile()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Line order follows dictionary enumeration, which .NET does not guarantee, so the
            // file's line order can differ between saves.
            File.WriteAllLines(ProfilePath, Properties.Select(p => p.Key + "=" + p.Value));
        }
    }
}
