/*
 * Debug keys for a level: number keys add resources, and other keys wipe the profile, finish the
 * level, reset the cameras or change game speed.
 */
using UnityEngine;

namespace game
{
    public class CLevelCheats : MonoBehaviour
    {
        public Sprite[] cheatsResources;

        ResourceList addCheatRes;

        void Start()
        {
            // Kept only when gameplay cheats are on or on level 0; Destroy takes effect after this
            // frame, so the rest of Start still runs.
            if (!GameController.IsGamePlayCheats && GameController.CurrentLevelNumber != 0)
                Destroy(this);

            addCheatRes = new ResourceList();
        }

        void Update()
        {
            // Key 1 maps to the first sprite, key 2 to the second and so on, each release adding
            // 50.
            for (int i = 0; i < cheatsResources.Length; ++i)
            {
                Sprite spr = cheatsResources[i];

                if (Input.GetKeyUp(KeyCode.Alpha1 + i))
                    addCheatRes.AddResource(spr, 50);
            }

            if (!addCheatRes.IsEmpty())
            {
                CLevelController.Instance.AddResource(addCheatRes);
                // Positive amounts are cleared once sent, so they are not added again next frame.
                addCheatRes.RemovePositiveValues();
            }
            if (Input.GetKeyUp(KeyCode.C)) // удаление прогресса
            {
                ProfileManager.DeleteAllProperty();
                ProfileManager.SaveProfile();
            }
            if (Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                CLevelController.Instance.SetLevelComplete();
            }
            if (Input.GetKeyUp(KeyCode.Alpha0))
            {
                // Makes Main Camera current and turns BG Camera off and on again.
                Camera.SetupCurrent(GameObject.Find("Main Camera").GetComponent<Camera>());

                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = false;
                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = true;
            }
            if (Input.GetKeyUp(KeyCode.KeypadPlus))
            {
                // Each press doubles or halves the current scale.
                Time.timeScale *= 2f;
            }
            if (Input.GetKeyUp(KeyCode.KeypadMinus))
            {
                Time.timeScale /= 2f;
            }
        }
    }
}
