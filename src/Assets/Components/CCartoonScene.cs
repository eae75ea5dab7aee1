using UnityEngine;

namespace game
{
    /// <summary>
    /// Сцена мультика: по окончании или нажатию клавиши переходит на сцену AfterCartooneScene
    /// </summary>
    public class CCartoonScene : MonoBehaviour
    {
        public float length = 10f;

        void Update()
        {
            length -= Time.deltaTime;
            if (length > 0 && !Input.anyKeyDown)
                return;
            enabled = false;
            SceneManager.Instance.MoveToScene(ProfileManager.GetString("AfterCartooneScene", "MapScene"));
        }
    }
}
