/*
 * Static dispatcher that applies a chosen skill to the running level: price discounts on the
 * states of level objects with a given name, extra income percentages for base resources, faster
 * trains or units, or a timer change. ActivateSkill maps each listed SkillType to one method, and
 * any other value does nothing. Everything goes through singletons, so CLevelController, and for
 * the speed and time skills CUnitController and CLevelTiming, must exist. Effects change live
 * objects, so applying the same discount twice multiplies the price by its factor twice.
 */
using Interactable;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    class CSkillController
    {
        public static void ActivateSkill(SkillType type)
        {
            switch (type)
            {
                case SkillType.bonus_worker:
                    ActivateWorkerBonus();
                    break;
                case SkillType.bonus_house:
                    ActivateHouseBonus();
                    break;
                case SkillType.bonus_trader:
                    ActivateTraderBonus();
                    break;
                case SkillType.bonus_wood:
                    ActivateWoodBonus();
                    break;
                case SkillType.bonus_food:
                    ActivateFoodBonus();
                    break;
                case SkillType.bonus_metal:
                    ActivateMetalBonus();
                    break;
                case SkillType.bonus_indian:
                    ActivateIndeanBonus();
                    break;
                case SkillType.bonus_setteler:
                    ActivateSettlersBonus();
                    break;
                case SkillType.bonus_loot:
                    ActivateLootBonus();
                    break;
                case SkillType.bonus_train:
                    ActivateTrainBonus();
                    break;
                case SkillType.bonus_speed:
                    ActivateSpeedBonus();
                    break;
                case SkillType.bonus_time:
                    ActivateTimeBonus();
                    break;

            }
        }
        // Дает скидку 30% на стройку избушки с рабочим
        public static void ActivateWorkerBonus()
        { 
            DiscontToBuildings("castle", 30);
        }

        // Дает +10% дерева и камня для постройки избушки
        public static void ActivateHouseBonus()
        {
            AddResourseBonus(3, 10);
        }

        // Дает скидку 20% на постройку торговой точки
        public static void ActivateTraderBonus()
        {
            DiscontToBuildings("market", 20);
        }

        // Дает +10% стартового дерева
        public static void ActivateWoodBonus()
        {
            AddResourseBonus(2, 10);
        }

        // Дает +10% стартовой еды
        public static void ActivateFoodBonus()
        {
            AddResourseBonus(0, 10);
        }

        // Дает +10% стартового железа
        public static void ActivateMetalBonus()
        {
            AddResourseBonus(1, 10);
        }

        // Дает +40% скидку на постройку тотема
        public static void ActivateIndeanBonus()
        {
            DiscontToBuildings("totem", 40);
        }

        // Дает +50% скидку на постройку домика индейца, клетки с рабочим, избушки с фермером, индейского пехломета, избушки с пейзаном для Твари
        public static void ActivateSettlersBonus()
        {
            List<string> entities = new List<string> { "indian", "WorkerInCage", "farmer", "IndeanPisantGenerator", "PisantGenerator" };
            // Each of the five names gets the same 50 percent discount through DiscontToBuildings.
            entities.ForEach(n => DiscontToBuildings(n, 50));
        }

        // Дает скидку 10% на мастерские
        public static void ActivateLootBonus()
        {
            DiscontToBuildings("workshop", 10);
        }

        // Ускоряет все поезда на 20%
        public static void ActivateTrainBonus()
        {
            Train[] trains = GameObject.FindObjectsOfType<Train>();
            foreach (Train train in trains)
            {
                // Only trains present at activation are affected; each maxSpeed is multiplied by
                // 1.2, e.g. 10 becomes 12.
                train.maxSpeed *= 1.2f;
            }
        }

        // Ускоряет индейцев на 20%
        public static void ActivateSpeedBonus()
        {
            CUnitController.Instance.SpeedUpByPercent(20);
        }

        // Дает +15 к уровню, если уровень на свободное время
        public static void ActivateTimeBonus()
        {
            CLevelTiming.Instance.ChangeCurentTimer(-15f);
        }

        private static void AddResourseBonus(int index, int persent)
        {
            CLevelController.Instance.AddBonusIncomeResourcePercent(ResourceList.BaseResources[index], persent);
        }

        /// <summary>
        /// Matches objects in LevelObjectsList by exact Name and discounts every state of each
        /// match, plus the cases of its MultipleStateChoice when it has one. A name that matches
        /// nothing changes nothing.
        /// </summary>
        private static void DiscontToBuildings(string name, int percent)
        {
            foreach (InteractableObject io in CLevelController.Instance.LevelObjectsList)
            {
                if (io.Name != name)
                    continue;

                DiscontToStats(io.stateController.GetStates, percent);

                MultipleStateChoice msc = io.GetComponent<MultipleStateChoice>();
                if (msc)
                    DiscontToStats(msc.Cases, percent);
            }
        }

        private static void DiscontToStats(List<State> states, int percent)
        {
            foreach (var state in states)
            {
                // Multiplies each price by (100 - percent) and then divides by 100, so percent 40
                // keeps 60 hundredths of the price.
                state.Price.Resources = (state.Price.Resources * (100 - percent)) / 100;
            }
        }
    }
}
