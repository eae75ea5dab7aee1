/*
 * Builds the map scene: a MapCanvas with CMapScene, a dialog, and a scroll area holding one button
 * per entry of Levels, sorted into three groups. It also adds a Town button, five cartoon buttons
 * with hover bubbles, navigation buttons, an award list and the achievement panel. Level, town and
 * cartoon buttons call back into CMapScene with the button itself, so each closure refers to its
 * own button variable, assigned after Click returns. Hover adds pointer callbacks through
 * EventTrigger components, which Program's hover and leave commands fire.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game
{
    public static partial class Scenes
    {
        static void Map()
        {
            var canvas = Ui("MapCanvas");
            canvas.AddComponent<Canvas>();
            Dialog(canvas);
            Ui("MapPanel", canvas).AddComponent<StartPanel>();
            var map = canvas.AddComponent<CMapScene>();
            // 3, 1 and 1 match Levels: three numbers below 100, one from 100 to 999 (101), and one
            // from 1000 up (1001).
            map.debug_levels_count = 3;
            map.extra_levels_count = 1;
            map.collections_levels_count = 1;
            var stars = new[] { "star_new", "star_bronze", "star_silver", "star_gold", "star_closed" };
            // There are five star states, each with a plain sprite and an extra_ variant at the
            // same index.
            for (int i = 0; i < stars.Length; i++)
            {
                map.starSprites[i] = Blank(stars[i]);
                map.extraSprites[i] = Blank("extra_" + stars[i]);
            }
            var mapDialog = canvas.AddComponent<InGameDialog>();
            mapDialog.DialogSprites = new[] { Blank("heroine_portrait"), Blank("owl_portrait") };
            mapDialog.dialog_key = "map_dialog_";

            var scroll = Ui("Scroll", canvas);
            scroll.AddComponent<ScrollRect>();
            var move = Ui("Move", Ui("Viewport", scroll));
            var groups = new[] { "StandartLevels", "ExtraLevels", "ColectionsLevels" };
            for (int group = 0; group < groups.Length; group++)
            {
                var holder = Ui(groups[group], move);
                Picture(holder, "pointer", Blank("pointer"));
            }
            foreach (var level in Levels)
            {
                // level < 100 goes to StandartLevels, < 1000 to ExtraLevels, and the rest to
                // ColectionsLevels: 2 goes to StandartLevels, 101 to ExtraLevels and 1001 to
                // ColectionsLevels.
                var holder = move.transform.Find(groups[level < 100 ? 0 : level < 1000 ? 1 : 2]).gameObject;
                // Declared inside the loop so each level's lambda captures its own button. It is
                // null until Click returns, and the lambda only reads it on click.
                Button button = null;
                button = Click(holder, "level_" + level, () => map.MoveToGame(button));
                // x is the number within the group times 3, and y is the group: 2 gives (6, 0),
                // 101 gives (3, 1) and 1001 gives (3, 10).
                button.transform.position = new Vector3(level % 100 * 3, level / 100, 0);
                button.gameObject.AddComponent<Image>();
                // Standard and collection buttons use star sprites, while the extra level 101 uses
                // extra sprites.
                button.gameObject.AddComponent<LevelButton>().sprites = level < 100 || level > 1000 ? map.starSprites : map.extraSprites;
                Hover(button.gameObject, EventTriggerType.PointerEnter, () => map.ShowBubble(button));
            }
            Button town = null;
            town = Click(canvas, "Town", () => map.MoveToGame(town));
            town.gameObject.AddComponent<LevelButton>();
            for (int i = 1; i <= 5; i++)
            {
                Button cartoon = null;
                cartoon = Click(canvas, "cartoon_" + i, () =>
                {
                    map.SetAfterCartooneScene("MapScene");
                    map.MoveToCartoon(cartoon);
                });
                // The two Hover calls add two EventTrigger components to the same button, one per
                // event.
                Hover(cartoon.gameObject, EventTriggerType.PointerEnter, () => map.ShowNamedBubble(cartoon));
                Hover(cartoon.gameObject, EventTriggerType.PointerExit, map.HideBubble);
            }
            Picture(canvas, "collection_bubble", Blank("collection_bubble"));
            Picture(canvas, "collection_blocker", Blank("collection_blocker"));
            Click(canvas, "gold_star_buble", map.HideGoldStarBubble).gameObject.AddComponent<Image>().sprite = Blank("gold_star_buble");
            Click(canvas, "back", map.MoveBackToMenu);
            Click(canvas, "play", map.PlayLastLevel);
            Click(canvas, "quit", map.Quit);
            Click(canvas, "help", () => map.ShowBubble("map_help"));
            map.bubble = Closed(Ui("bubble", canvas));
            Picture(map.bubble, "bubble_image", Blank("bubble"));
            Label(map.bubble, "bubble_text");

            var awards = Ui("Awards", canvas).AddComponent<AwardsControl>();
            var bubble = Ui("award_bubble", canvas).AddComponent<AwardBubble>();
            // The private fields header, content and result are set by reflection to the labels
            // award_header, award_content and award_result.
            foreach (var field in new[] { "header", "content", "result" })
                Set(bubble, field, Label(bubble.gameObject, "award_" + field));
            awards.bubble = bubble;
            Click(canvas, "awards", () => awards.SetAwardsValue(false));
            foreach (var name in new[] { "ach|stars", "ach|owl", "ach|letter" })
            {
                var award = Ui(name, awards.gameObject).AddComponent<Award>();
                award.Sprites = new List<Sprite> { Blank(name + "_bronze"), Blank(name + "_silver"), Blank(name + "_gold") };
                foreach (var image in new[] { "bg", "icon", "frame" })
                    Picture(award.gameObject, image, Blank(name + "_" + image));
                foreach (var text in new[] { "name", "text", "result" })
                    Label(award.gameObject, text);
            }
            AchievmentPanel(canvas);
        }

        /// <summary>
        /// Adds a new EventTrigger with a single entry for id on each call. The callback ignores
        /// the event data, so a null argument from the console works.
        /// </summary>
        static void Hover(GameObject go, EventTriggerType id, System.Action action)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(e => action());
            go.AddComponent<EventTrigger>().triggers.Add(entry);
        }

        /// <summary>
        /// Shared by Level and Map: puts CInGameAwards on parent and builds the panel with an
        /// image, a frame and a name label.
        /// </summary>
        static void AchievmentPanel(GameObject parent)
        {
            parent.AddComponent<CInGameAwards>();
            var panel = Ui("AchievmentPanel", parent);
            Picture(panel, "achievment_image");
            Picture(panel, "achievment_frame", Blank("achievment_frame"));
            Label(panel, "achievment_name");
        }
    }
}
