/*
 * Tracks level objectives taken from CLevelConfig. Awake fills in unset required counts, either by
 * counting matching interactable objects or by summing resource income for an inventory sprite. It
 * then writes the objectives to the editor walkthrough asset, localises the texts and subscribes
 * to resource-count changes. The two UpdateReadyInfo overloads recompute remaining counts for
 * named objects or inventory items, mark objectives ready and redraw the text lines. Once every
 * objective is ready, the level is completed.
 */
using Interactable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace game
{

    /// <summary>
    /// need_count below 0 means Awake computes it. dict_text starts as a text key and becomes
    /// localised text with a #p placeholder. current_count is what remains: need_count minus what
    /// exists now.
    /// </summary>
    [Serializable]
    public class CObective
    {
        public string object_name = "";
        public String object_stage = "";
        public int need_count = -1;
        public Sprite inventory_name;
        public string dict_text = "";
        public int current_count = 0;
        public bool ready = false;
    }

    public class CObjectivesController : MonoBehaviour
    {
        private AudioSource audioSource;

        public List<CObective> objectives = null;
        public List<Text> objectives_text = null;
        public bool isDecreaseCount = false;
        public bool isShowAfterReady = true;

        public AudioClip TaskReady;
        private void Awake()
        {
            transform.Find("level_number_text").GetComponent<Text>().text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
            audioSource = gameObject.AddComponent<AudioSource>();
            if (CLevelConfig.Instance && CLevelConfig.Instance.objectives != null)
            {
                // This is the config's own list object, so the edits below change the config's
                // objectives too.
                objectives = CLevelConfig.Instance.objectives;

                InteractableObject[] interactableObjects = FindObjectsOfType<InteractableObject>();
                foreach (var objective in objectives)
                {
                    if (objective.need_count < 0)
                    {
                        // Named objectives count every interactable object with that Name. Unnamed
                        // ones add up, over every state of every interactable object, the income
                        // of the resource keyed by inventory_name.
                        objective.need_count = 0;
                        if (objective.object_name != "")
                        {
                            foreach (var interactableObject in interactableObjects)
                            {
                                if (interactableObject.Name == objective.object_name)
                                    objective.need_count++;
                            }
                        }
                        else
                        {
                            foreach (var interactableObject in interactableObjects)
                            {
                                List<State> states = interactableObject.GetComponent<StateController>().GetStates;
                                foreach (var state in states)
                                {
                                    objective.need_count += state.Incom.Resources[objective.inventory_name];
                                }
                            }
                        }
                    }
                    objective.current_count = objective.need_count;
                }

                if (Application.isEditor)
                {
                    // Runs before localisation, so the walkthrough stores the raw keys as
                    // key|count lines.
                    WalkthroughItem item = Resources.Load<WalkthroughItem>($"Walkthroughs/Level{GameController.CurrentLevelNumber}");
                    if (item != null)
                    {
                        item.LevelObjectives = objectives.Select(o => $"{o.dict_text}|{o.current_count}").ToList();
                        item.ApplyModifiedProperties();
                    }
                }

                foreach (var obj in objectives)
                    obj.dict_text = $"        {TextReplaceController.GetTextByKey(obj.dict_text)}";

                // Only the named-object overload is subscribed here.
                CLevelController.Instance.OnResourceCountChange.AddListener(UpdateReadyInfo);

                for (int i = 0; i < objectives_text.Count; i++)
                    objectives_text[i].text = "";
                RewriteAllObjectives();
            }
        }

        public void UpdateReadyInfo(string UpdateObjectName)
        {
            bool changed = false;
            for (int i = 0; i < objectives.Count; i++)
            {
                var objective = objectives[i];
                if (!objective.ready && !String.IsNullOrEmpty(objective.object_name) && UpdateObjectName == objective.object_name)
                {
                    var count = CLevelController.Instance.GetObjectCount(objective.object_name, objective.object_stage);
                    // changed is worked out before the assignment; e.g. need 5 with 2 present
                    // leaves 3, and 5 or more present marks the objective ready.
                    changed |= objective.current_count != (objective.need_count - count);
                    objective.current_count = objective.need_count - count;
                    if (objective.current_count <= 0)
                    {
                        objective.ready = true;
                        CompleteObjective(i);
                    }
                }
            }
            if (changed)
                RewriteAllObjectives();
        }

        public void UpdateReadyInfo()
        {
            bool changed = false;
            for (int i = 0; i < objectives.Count; i++)
            {
                var objective = objectives[i];
                if (!objective.ready && objective.inventory_name)
                {
                    var count = CLevelController.Instance.GetInventoryObjectCount(objective.inventory_name);
                    changed |= objective.current_count != (objective.need_count - count);
                    objective.current_count = objective.need_count - count;
                    if (objective.current_count <= 0)
                    {
                        objective.ready = true;
                        CompleteObjective(i);
                    }
                }
            }
            if (changed)
                RewriteAllObjectives();
        }

        private void RewriteAllObjectives()
        {
            // j counts used text slots. With isShowAfterReady off, ready objectives are skipped
            // and later ones move up; e.g. three objectives with the second ready fill slots 0 and
            // 1 and hide slot 2. #p becomes the remaining or the required count.
            int j = 0;
            for (int i = 0; i < objectives.Count && j < objectives_text.Count; i++)
            {
                if (isShowAfterReady || !objectives[i].ready)
                {
                    int count = isDecreaseCount ? objectives[i].current_count : objectives[i].need_count;
                    objectives_text[j].text = objectives[i].dict_text.Replace("#p", count.ToString());
                    j++;
                }
            }
            if (!isShowAfterReady)
                for (; j < objectives_text.Count; j++)
                    objectives_text[j].gameObject.SetActive(false);
        }

        private void CompleteObjective(int i)
        {
            // The check mark is the first child of the text at the objective's own index. This
            // lines up because, with isShowAfterReady on, every objective keeps its slot.
            if (isShowAfterReady)
                objectives_text[i].transform.GetChild(0).gameObject.SetActive(true);
            if (TaskReady)
                SoundManager.StartSound(this, audioSource, TaskReady);
            // Completes the level as soon as the number of ready objectives reaches the list size,
            // so the update that readies the last one triggers it.
            if (objectives.Count(obj => obj.ready) >= objectives.Count)
                CLevelController.Instance.SetLevelComplete();
        }
    }

}
