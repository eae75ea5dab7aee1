/*
 * Adds the level's scripted extras to the scene Level builds: one button per SkillType, a tower
 * case for the castle, a railroad with a train and teleport buttons for the worker. It also adds a
 * flag whose sprites cycle together with a shadow, and a paused three-second timer whose events
 * drive a time bar, its mask and the flag. It must run after Level has set
 * ResourceList.BaseResources and created worker/image, since both are used here.
 */
using System;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public static partial class Scenes
    {
        /// <summary>Компоненты уровня, которые запускают другие скрипты и события дизайнера</summary>
        static void Components(GameObject canvas, InteractableObject castle)
        {
            var skills = Ui("skills", canvas);
            foreach (SkillType skill in Enum.GetValues(typeof(SkillType)))
                Click(skills, skill.ToString(), () => CSkillController.ActivateSkill(skill));
            var tower = new State { StageName = "tower" };
            // This is index 3 of the array Level assigns, stone_res, so the tower costs 10 stone.
            tower.Price.Resources.AddResource(ResourceList.BaseResources[3], 10);
            castle.gameObject.AddComponent<MultipleStateChoice>().Cases.Add(tower);
            new GameObject("train").AddComponent<Train>().transform.SetParent(new GameObject("railroad").AddComponent<Railroad>().transform);

            // GameObject.Find with a path finds the image child that Level made under worker; it
            // must be active.
            var hero = GameObject.Find("worker/image").AddComponent<Image>();
            hero.sprite = Blank("worker");
            var teleport = Ui("teleport", canvas).AddComponent<TeleportFeatures>();
            teleport.PeoplesType.Add(E_PEOPLE_TYPE.E_WORKER);
            Click(teleport.gameObject, "teleport_away", teleport.TeleportAway);
            Click(teleport.gameObject, "teleport_away_now", teleport.TeleportAwayNow);
            Click(teleport.gameObject, "teleport_in", teleport.TeleportInGame);

            var flag = Picture(canvas, "flag", Blank("flag_1")).gameObject.AddComponent<CImageHolder>();
            var shadow = Picture(flag.gameObject, "flag_shadow").gameObject.AddComponent<CImageHolder>();
            // i runs from 1 to 3, giving flag_1..flag_3 and shadow_1..shadow_3 in matching order.
            for (int i = 1; i <= 3; i++)
            {
                flag.Sprites.Add(Blank("flag_" + i));
                shadow.Sprites.Add(Blank("shadow_" + i));
            }
            // ChildImageHolder is non-public, so it is filled by reflection the way the inspector
            // would fill it.
            Set(flag, "ChildImageHolder", shadow);
            Click(canvas, "flag_next", flag.NextSpriteV);
            Click(canvas, "flag_previous", () => flag.PrivSprite());
            Click(canvas, "flag_cyclic", flag.NextSpriteC);
            Click(canvas, "flag_random", flag.RandomSprite);
            Click(canvas, "flag_auto", () => flag.AutoUpdate(3));
            Click(canvas, "flag_first", () => flag.SetSpriteBy(0));

            var timer = new GameObject("timer_action").AddComponent<TimerAction>();
            // Both flags start true: the timer waits for timer_play and pauses again after
            // counting.
            timer.IsPause = timer.IsPauseAfterCount = true;
            timer.CountTime = 3;
            var marks = new GameObject("main_image");
            marks.transform.SetParent(timer.transform);
            for (int i = 1; i <= 2; i++)
                new GameObject("mark_" + i).AddComponent<SpriteRenderer>().transform.SetParent(marks.transform);
            var bar = new GameObject("time_bar").AddComponent<SpriteRenderer>();
            bar.size = new Vector2(2, 1);
            bar.transform.SetParent(timer.transform);
            var mask = new GameObject("mask_time_bar").AddComponent<SpriteRenderer>();
            mask.size = new Vector2(2, 1);
            mask.gameObject.AddComponent<SpriteMask>();
            mask.transform.SetParent(timer.transform);
            timer.AfterStart.AddListener(bar.gameObject.AddComponent<CTimeBar>().StartFilling);
            timer.InCount.AddListener(mask.gameObject.AddComponent<CMaskTimeBar>().SetFilling);
            // InCount feeds both the mask's filling and the flag's timing.
            timer.InCount.AddListener(flag.SetTime);
            Click(canvas, "timer_play", timer.PlayTimer);
            Click(canvas, "timer_pause", timer.PauseTimer);
            Click(canvas, "timer_reset", timer.ResetTimer);
            Click(canvas, "timer_stop", timer.StopTimer);
        }
    }
}
