using UnityEngine;

namespace game
{
    /// <summary>
    /// Интерфейс уровня: при открытии игра продолжается
    /// </summary>
    public class StartPanel : Panel
    {
        public override void Open()
        {
            base.Open();
            Time.timeScale = 1f;
        }
    }
}
