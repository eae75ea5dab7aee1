/*
 * Forwards bonus income for the configured resource sprite to the level controller, as a flat
 * count or a percent, each taking one int.
 */
using UnityEngine;

namespace game
{
    public class ResourseProfitChanger : MonoBehaviour
    {
        public Sprite Resourse;

        public void AddBonusIncomeResource(int count)
        {
            CLevelController.Instance.AddBonusIncomeResource(Resourse, count);
        }

        public void AddBonusIncomePercent(int persent)
        {
            CLevelController.Instance.AddBonusIncomeResourcePercent(Resourse, persent);
        }
    }
}
