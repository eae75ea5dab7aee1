/*
 * Holds one persistent set of gold-time lists, grouped by level kind and difficulty, and looks up
 * the gold time for an encoded level number. Awake keeps only the first instance and files the six
 * lists into a 3-by-2 table that GetGoldTime indexes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace game{

	public class CLevelsConfig: MonoBehaviour
	{
		public static CLevelsConfig Instance;

		public List<float> LevelsGoldTime;

		public List<float> ExtraLevelsGoldTime;

		public List<float> CollectorGoldTime;

		public List<float> HardLevelsGoldTime;

		public List<float> HardExtraLevelsGoldTime;

		public List<float> HardCollectorGoldTime;

		public List<Sprite> HeroSprites;

		private List<float>[,] AllLevels = new List<float>[3, 2];

		void Awake(){
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			else
			{
				Instance = this;
			}
			DontDestroyOnLoad(gameObject);
			AddAll();

			AllLevels[0, 0] = LevelsGoldTime;
			AllLevels[1, 0] = ExtraLevelsGoldTime;
			AllLevels[2, 0] = CollectorGoldTime;
			AllLevels[0, 1] = HardLevelsGoldTime;
			AllLevels[1, 1] = HardExtraLevelsGoldTime;
			AllLevels[2, 1] = HardCollectorGoldTime;
		}

		private void AddAll()
		{
		}

		public float GetGoldTime(int level, DIFFICULTY_NAMES difficulty)
		{
			// The last two digits pick the entry and the hundreds pick the group. For example, 215
			// gives entry 15 in group 2, and any group above 1 is clamped to 2, so 315 reads the
			// same row.
			int levelNumber = level % 100;
			int type = level / 100;
			type = type > 1 ? 2 : type;
			int difficultyNumber = difficulty == DIFFICULTY_NAMES.HARD ? 1 : 0;
			return GetElementByIndex(AllLevels[type, difficultyNumber], levelNumber);
		}

		private float GetElementByIndex(List<float> list, int i)
		{
			// An entry past the end of the list gives 0 instead of an exception.
			if (i >= list.Count)
				return 0;
			return list[i];
		}
	}
}
