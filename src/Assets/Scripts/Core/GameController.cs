/*
 * Holds the build configuration asset (build flags, cursor, language, Steam switch) plus static
 * lookups from language to strings file and logo file name. The static GameController exposes
 * those build flags by loading the asset from Resources, and stores the current level number.
 */
using System;
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
	[Serializable]
	public class UnityEventFloat : UnityEngine.Events.UnityEvent<float>
	{}
    public class EnumFlagsAttribute : PropertyAttribute
    {

    }

    [CreateAssetMenu(fileName = "GameControllerConfig", menuName = "GameController Config", order = 52)]
	public class GameControllerConfig : ScriptableObject
	{
		[EnumFlags]
		[SerializeField]
		public BUILDS_TYPE _buildsType;

		[SerializeField]
		public Texture2D _gameCursor;
		[SerializeField]
		public BUILD_LANG BuildLanguage;

		public static Dictionary<BUILD_LANG, string> LangToDictionaryFileMap = new Dictionary<BUILD_LANG, string>{
			{BUILD_LANG.ENG, "strings_en.xml"},
			{BUILD_LANG.RUS, "strings_ru.xml"},
			{BUILD_LANG.DCH, "strings_de.xml"},
			{BUILD_LANG.KOR, "strings_kr.xml"}
		};
		/// <summary>
		/// Example: RUS with collectors gives "logo_CE_RUS.png"; KOR has no case and falls through
		/// to "_ENG".
		/// </summary>
		public static string GetLogoFileNameByLang(BUILD_LANG lang, bool isCollectors)
		{
			var lname = "logo";
			if(isCollectors)
				lname+="_CE";
			switch (lang)
			{
				case BUILD_LANG.RUS:
					lname+="_RUS";
					break;
				case BUILD_LANG.DCH:
					lname+="_DCH";
					break;
				default:
					lname+="_ENG";
					break;
			}
			lname+=".png";
			return lname;
		}
		public bool IsSteamApiEnabled;
	}

    /// <summary>
    /// Флаги сборки и текущий уровень
    /// </summary>
    public static class GameController
    {
        public static int CurrentLevelNumber { get; set; }

        static BUILDS_TYPE BuildsType
        {
            get
            {
                // Loads the asset on every property access; without it the flags come from
                // BUILDS_TYPE.NONE.
                var config = Resources.Load<GameControllerConfig>("GameControllerConfig");
                return config ? config._buildsType : BUILDS_TYPE.NONE;
            }
        }

        /// <summary>
        /// Each flag is a bitwise test, so several flags can be set at once.
        /// </summary>
        public static bool IsGamePlayCheats { get { return (BuildsType & BUILDS_TYPE.GAMEPLAY_CHEATS) != 0; } }
        public static bool IsMapCheats { get { return (BuildsType & BUILDS_TYPE.MAP_CHEATS) != 0; } }
        public static bool IsCollectorMode { get { return (BuildsType & BUILDS_TYPE.COLLECTOR) != 0; } }
    }
}
