using UnityEngine;

namespace Majong
{
    /// <summary>
    /// Время раунда маджонга и медаль по его пределам
    /// </summary>
    public class MajongTimer : MonoBehaviour
    {
        /// <summary>пределы времени золотой и серебряной медали</summary>
        public float[] MedalTimes = { 60f, 80f };

        public float FullTime { get; private set; }

        public int Medal
        {
            get
            {
                int medal = 3;
                foreach (var time in MedalTimes)
                    if (FullTime > time)
                        medal--;
                return medal;
            }
        }

        void Update()
        {
            FullTime += Time.deltaTime;
        }
    }
}
