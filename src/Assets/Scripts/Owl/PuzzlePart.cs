/*
 * Collectible for a level, recorded in the profile under "Owl (n)" for the current level number.
 * On start, if already collected for a nonzero level, it advances its interactable by one stage
 * and hides itself; clicking shows the puzzle panel for four seconds, sets first-puzzle flags
 * once, then records and saves the collection.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class PuzzlePart : MonoBehaviour
    {
        IEnumerator Start()
        {
            if (GameController.CurrentLevelNumber == 0) yield break;

            yield return null;

            if (ProfileManager.GetProperty($"Owl ({GameController.CurrentLevelNumber})") != 0)
            {
                GetComponent<Interactable.InteractableObject>().StageProgress(1);
                gameObject.SetActive(false);
            }
        }

        public static IEnumerator showPanel(GameObject panel)
        {
            panel.SetActive(true);
            yield return new WaitForSeconds(4f);
            panel.SetActive(false);
        }

        public void OnMouseUp()
        {
            // Clicks are ignored while the game is paused with a zero time scale.
            if (Time.timeScale == 0f) return;

            var panel = CLevelController.Instance.transform.Find("new_puzzle_panel");

            // Only the first puzzle ever found turns on the extra first_text line and the
            // attention flag.
            if (ProfileManager.GetProperty("first_puzzle") == 0)
            {
                ProfileManager.SetProperty("first_puzzle", 1);
                ProfileManager.SetProperty("puzzle_attention", 1);
                panel.Find("first_text").gameObject.SetActive(true);
            }

            StartCoroutine(showPanel(panel.gameObject));

            ProfileManager.SetProperty($"Owl ({GameController.CurrentLevelNumber})", 1);
            ProfileManager.SaveProfile();
        }
    }
}
