/*
 * Declares the game's enumerations. BUILDS_TYPE is a bit-flag set whose values combine, so
 * GAMEPLAY_CHEATS | COLLECTOR is 5, while the others are plain lists.
 */
using System;

namespace game
{
    [Flags]
    public enum BUILDS_TYPE
    {
        NONE = 0,
        GAMEPLAY_CHEATS = 1,
        MAP_CHEATS = 2,
        COLLECTOR = 4
    }

    public enum BUILD_LANG
    {
        ENG,
        RUS,
        DCH,
        KOR
    }

    /// <summary>
    /// ProfileManager parses these member names from the profile text, so renaming a member breaks
    /// stored profiles.
    /// </summary>
    public enum DIFFICULTY_NAMES
    {
        EASY,
        NORMAL,
        HARD
    }

    public enum E_PEOPLE_TYPE
    {
        E_WORKER,
        E_CHILD
    }

    public enum SkillType
    {
        bonus_worker,
        bonus_house,
        bonus_trader,
        bonus_wood,
        bonus_food,
        bonus_metal,
        bonus_indian,
        bonus_setteler,
        bonus_loot,
        bonus_train,
        bonus_speed,
        bonus_time
    }
}
