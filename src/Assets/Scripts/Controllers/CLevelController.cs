/*
 * Runs one level's resource economy and its end-of-level flow. It tracks the player's resources,
 * shows floating income text, charges prices, applies income bonuses and raises
 * OnResourceCountChange when the shown counts change. Awake builds empty collections and a
 * per-hero-type object list for each type; Start then reads level settings, adds the start
 * resources, registers every InteractableObject in the scene and finds its child panels by name.
 * Objects call back through the static Instance to pay, gain resources, report state changes or
 * raise alarms. SetLevelComplete freezes all objects once and opens the result panel after a
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game {

public class CLevelController : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// Awake assigns this with no duplicate check, so the controller that woke most recently
    /// becomes the shared instance.
    /// </summary>
    public static CLevelController Instance { get; private set; }
    public UnityEngine.Events.UnityEvent OnResourceCountChange;

    public CBubble Bubble;
    public List<Text> resource_text;
    public CIncomeText IncomeTextPrefrab;
    public Transform incomParent;


    /// <summary>
    /// Filled by AddAllObjects and used for counts, place lookups, alarms and freezing objects when
    /// the level ends.
    /// </summary>
    public List<InteractableObject> LevelObjectsList { get; private set; }
    private ResourceList playersResources;
    private ResourceList bonus_income_resource;
    private ResourceList bonus_income_resource_percent;
    /// <summary>
    /// Maps a hero type to the objects that flash when that hero is needed. Awake creates the lists
    /// that AddAllObjects and AlarmBuildingContainsHero index.
    /// </summary>
    private Dictionary<E_PEOPLE_TYPE, List<InteractableObject>> HeroesList;
    private Panel level_results_panel, in_game_menu_panel, scroll_panel, SelfPanel;
    private Transform fireworks;
    /// <summary>
    /// Once set, SetLevelComplete returns early and IsUIPanelVisible reports true.
    /// </summary>
    private bool is_level_complete = false;
    public GameObject defaultCheckMark;
    public GameObject defaultInteractionVFX;

    public Sprite[] BaseResources;
    public AudioClip end_level_clip, end_level_sad_clip;
    private AudioSource audioSource;
    private CObjectivesController objectivesController;
    private CLevelResult levelResultPanel;
    public InteractableObject defaultDropRes;
    private void Awake()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        playersResources = new ResourceList(new int[0]);
        LevelObjectsList = new List<InteractableObject>();
        HeroesList = new Dictionary<E_PEOPLE_TYPE, List<InteractableObject>>();
        // Relies on the values from E_WORKER to E_CHILD being consecutive; each one gets its own
        // empty list.
        for (E_PEOPLE_TYPE type = E_PEOPLE_TYPE.E_WORKER; type <= E_PEOPLE_TYPE.E_CHILD; type++)
                HeroesList.Add(type, new List<InteractableObject>());
        Instance = this;
        bonus_income_resource = new ResourceList();
        bonus_income_resource_percent = new ResourceList();
        audioSource = gameObject.AddComponent<AudioSource>();
        Bubble = gameObject.GetComponent<CBubble>();
    }

    void Start()
    {
        objectivesController = gameObject.GetComponentInChildren<CObjectivesController>();
        // Runs before resources and objects are added, because AddResource compares against
        // CUnitController's door position and AddAllObjects ends with ChangeDanger, which reads
        // its place_pos.
        CUnitController.Instance.LevelStart();

        bool is_easy_difficulty = ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY;
        // The timer background shows on every difficulty except easy, and the no-timer one only on
        // easy.
        GameObject.Find("bg_top_timer").SetActive( ! is_easy_difficulty);
        GameObject.Find("bg_top_no_timer").SetActive(is_easy_difficulty);

        // The start resources get a real position here instead of NaN, so the fallback to the door
        // position is skipped.
        AddResource(CLevelConfig.Instance.start_resorce, new Vector3(-10, -10, -10));
        UpdateResourceStrings();
        AddAllObjects();
        if (transform.Find("fireworks"))
        {
            fireworks = transform.Find("fireworks");
            fireworks.gameObject.SetActive(false);
        }
        if (transform.Find("level_number_text") && TextReplaceController.IsInstance)
        {
            transform.Find("level_number_text").GetComponent<Text>().text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
        }

        level_results_panel = transform.Find("level_result_panel").GetComponent<Panel>();
        SelfPanel = transform.Find("InterfacePanel").GetComponent<Panel>();
        in_game_menu_panel = transform.Find("in_game_menu").GetComponent<Panel>();
        scroll_panel = transform.Find("scroll_panel").GetComponent<Panel>();

        // Passing true also finds inactive children, so the result panel is found while it is
        // still hidden.
        levelResultPanel = gameObject.GetComponentsInChildren<CLevelResult>(true)[0];

        SoundManager.SetAllSoundVolume();

        GetComponent<CDialog>().MainStart(CLevelConfig.Instance.DialogSprites, CLevelConfig.Instance.DialogImage, CLevelConfig.Instance.dialog_key, CLevelConfig.Instance.dialog_left_first);

    }

    /// <summary>
    /// Zero or negative counts show nothing; a positive bonus is appended, so count 20 with bonus 5
    /// reads "20+5".
    /// </summary>
    public void ShowIncomeText(Sprite resSprite, int count, Vector3 pos, bool isDoorPosition, int bonus = 0)
    {
        if (count <= 0)
            return;
        string txt = count.ToString();
        if (bonus > 0)
            txt += "+" + bonus.ToString();
        CIncomeText increasePoints = GameObject.Instantiate(IncomeTextPrefrab);
        increasePoints.transform.SetParent(incomParent);
        StartCoroutine(increasePoints.show(txt, resSprite, pos, isDoorPosition));
    }

    /// <summary>
    /// Picks one of the first four base resources. Random.Range with ints excludes the upper bound,
    /// so the count is 20, 25, 30, 35, 40 or 45. It skips award progress and bonuses.
    /// </summary>
    public void AddRandomRes(Vector3 pos)
    {
        int[] ids = { 0, 1, 2, 3 };
        int resId = Random.Range(0, ids.Length);
        Sprite res = ResourceList.BaseResources[ids[resId]];
        int count = Random.Range(0, 6) * 5 + 20;
        playersResources.AddResource(res, count);
        UpdateResourceStrings();
        CIncomeText increasePoints = GameObject.Instantiate(IncomeTextPrefrab);
        increasePoints.transform.SetParent(incomParent);
        StartCoroutine(increasePoints.show(count.ToString(), res, pos,false));
    }

    public void AddResource(ResourceList res)
    {
        AddResource(res, CommonIncludes.NanVector3);
    }

    /// <summary>
    /// Works on a copy with negative entries removed, so the caller's list stays unchanged and
    /// nothing is subtracted here. Award progress gets the amounts without the bonus, while
    /// holdings and inventory get amount plus bonus. Only resources that pass IsNeedShow are
    /// stored; hidden ones go through AddHiddenResources.
    /// </summary>
    public void AddResource(ResourceList _res, Vector3 pos, ResourceList bonus = null)
	{
        ResourceList res = _res.Copy();
        res.RemoveNegativeValues();

        // A null bonus becomes the shared empty list, so the bonus[...] lookups below need no null
        // checks.
        bonus = bonus ?? ResourceList.EmptyResourceList;
        CInGameAwards.Instance.AddProgress(res, false);
        foreach (KeyValuePair<Sprite, int> resource in res)
		{
            if(ResourceList.IsNeedShow(resource.Key))
                playersResources.AddResource(resource.Key, resource.Value+bonus[resource.Key]);
        }

        UpdateResourceStrings();

        // An x of NaN means the caller gave no position, and the text then starts at the door.
        if (float.IsNaN(pos.x))
            pos = CUnitController.Instance.DoorPosition;

        // Counts as the door when the x/y offset is under 2 units, since z is dropped and the
        // squared length must be below 4. For example, an offset of (1.5, 1.5) gives 4.5, which is
        // not the door.
        var isPositionOfDoor = ((Vector2)(pos - CUnitController.Instance.DoorPosition)).sqrMagnitude < 4;

        foreach (KeyValuePair<Sprite, int> resource in res)
        {
            if (ResourceList.IsNeedShow(resource.Key))
            {
                ShowIncomeText(resource.Key, resource.Value, pos, isPositionOfDoor, bonus[resource.Key]);
                // Non-base resources also update the inventory UI, using the amount that includes
                // the bonus.
                if (!ResourceList.isBase(resource.Key))
                    CUIinventory.ChangeInventoryObject(resource.Key, resource.Value + bonus[resource.Key]);
            }
        }
    }

    /// <summary>
    /// Adds only the resources that fail IsNeedShow. No text or resource strings are updated, but
    /// listeners are still notified.
    /// </summary>
    public void AddHiddenResources(ResourceList res)
    {
        CInGameAwards.Instance.AddProgress(res, true);
        foreach (KeyValuePair<Sprite, int> resource in res)
            if(!ResourceList.IsNeedShow(resource.Key))
            playersResources.AddResource(resource.Key, resource.Value);
        OnResourceCountChange.Invoke();
    }

    /// <summary>
    /// Expects resource_text to have at least as many entries as BaseResources, in the same order.
    /// </summary>
    private void UpdateResourceStrings()
	{
        for (int i = 0; i < ResourceList.BaseResources.Length; i++)
		{
            resource_text[i].text = playersResources[ResourceList.BaseResources[i]].ToString();
        }

        OnResourceCountChange.Invoke();
    }

    public void AddAllObjects()
    {
        // Collects every active InteractableObject in the scene at this point.
        LevelObjectsList.AddRange(GameObject.FindObjectsOfType<InteractableObject>());

        foreach (InteractableObject _object in LevelObjectsList)
        {
            // The castle and the caged worker both flash for worker alarms.
            if (_object.Name == "castle") HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(_object);
            if (_object.Name == "WorkerInCage") HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(_object);
            if (_object.transform.parent)
            {
                // The hero is looked up as the first child of the object's parent, and the object
                // is filed under that hero's type.
                CHero _hero = _object.transform.parent.GetChild(0).GetComponent<CHero>();
                if (_hero) HeroesList[_hero.hero_type].Add(_object);
            }
            // Each object is told that the level started right after it is registered.
            _object.OnLevelStart();
        }

        foreach (Railroad road in GameObject.FindObjectsOfType<Railroad>())
            road.OnLevelStart();

        ChangeDanger();
    }

    public void AlarmBuildingContainsHero(E_PEOPLE_TYPE type)
    {
        // Only objects that have a current state are alarmed.
        foreach (InteractableObject item in HeroesList[type])
            if (item.CurrentState != null)
                item.StartAlarm();
        // Worker alarms also highlight workers through every BuildingWorkerController.
        if (type == E_PEOPLE_TYPE.E_WORKER)
        {
            var controllers = GameObject.FindObjectsOfType<BuildingWorkerController>();
            foreach(var controller in controllers)
            {
                controller.HilightWorkers();
            }

        }
    }

    public void ChangeDanger()
    {
        CWaypoints.Instance.MarkAllReachablePointFrom(CUnitController.Instance.place_pos);
    }

    public void OnObjectStageChange(InteractableObject _obj)
    {
        objectivesController.UpdateReadyInfo(_obj.Name);
    }

    /// <summary>
    /// Counts the objects with this name in the given stage. An object with no state counts only
    /// when _stage_name is null or empty. Otherwise the state name must be non-empty and match
    /// exactly, so "built" does not match a state named "Built".
    /// </summary>
    public int GetObjectCount(string _name, string _stage_name)
    {
        int count = 0;
        foreach (InteractableObject _object in LevelObjectsList)
        {
            if (_object.Name != _name)
                continue;
            // Each object with a matching name must have a StateController.
            State state = _object.GetComponent<StateController>().CurrentState;
            if (state == null)
            {
                if (string.IsNullOrEmpty(_stage_name))
                    ++count;
                continue;
            }
            if (string.IsNullOrEmpty(state.StateName) || state.StateName != _stage_name)
                continue;
            ++count;
        }
        return count;
    }
    public InteractableObject GetObjectByPlacePos(Point place_pos) {
        // Gives null when no registered object stands on that point.
        return LevelObjectsList.Find(item=>item.PlacePos == place_pos);
    }

    public int GetInventoryObjectCount(Sprite _sprite)
    {
        if (_sprite == null)
            return 0;

        if (!playersResources.ContainsKey(_sprite))
            return 0;

        return playersResources[_sprite];
    }

    /// <summary>
    /// The non-short-circuit | evaluates both sides. The base check is true whenever the interface
    /// panel is not the current panel.
    /// </summary>
    public bool IsUIPanelVisible() { return is_level_complete | IsBaseUIPanelVisible(); }
    public bool IsBaseUIPanelVisible() { return !SelfPanel.IsCurrent; }

    /// <summary>
    /// Runs once per level. It stops the timer, cancels interactions, stops coroutines and disables
    /// each object's collider so nothing more can be clicked. It then hides the tutorial, starts
    /// any in-game dialog, fires EndLevelEvent, plays the end sound and opens the results after 3
    /// seconds.
    /// </summary>
    public void SetLevelComplete() {
        if (is_level_complete)
            return;

        CLevelTiming.Instance.StopTimer();
        foreach (InteractableObject io in LevelObjectsList)
        {
            io.workerController.CancelInteraction();
            io.workerController.CancelInteraction();
            io.workerController.CancelInteraction();
            io.StopAllCoroutines();
            io.GetComponent<Collider2D>().enabled = false;
        }
        float delay = 3;
        // Set before the delayed coroutine starts, so a repeat call during the delay returns at
        // the top.
        is_level_complete = true;
        var tutorial = FindObjectOfType<CTutorialControl>();
        if(tutorial)
            tutorial.gameObject.SetActive(false);
        var inGameDialog = gameObject.GetComponent<InGameDialog>();
        if (inGameDialog)
        {
            inGameDialog.StartInGameDialog(GetComponent<CDialog>());
        }
        CLevelConfig.Instance.EndLevelEvent.Invoke();
        SoundManager.StartSound(this, audioSource, end_level_clip, 0f);
        Bubble.HideAnyBubble();

        StartCoroutine(ShowLevelResultPanel(delay));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a zero Time.timeScale, as set by the scroll panel, holds
    /// the results back.
    /// </summary>
    IEnumerator ShowLevelResultPanel(float time)
	{
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }
        Bubble.HideAnyBubble();
        levelResultPanel.show();
    }

    /// <summary>
    /// A resource missing from holdings counts as 0. The check stops at the first shortfall; with
    /// isAlarm set, that resource alone alarms every object whose current state produces it.
    /// </summary>
    public bool EnoughResources(ResourceList price, bool isAlarm = false)
    {
        foreach (Sprite key in price.Keys)
        {
            if ((playersResources.ContainsKey(key) ? playersResources[key] : 0) < price[key])
            {
                if (isAlarm)
                {
                    LevelObjectsList.FindAll(o => o.CurrentState != null && o.CurrentState.Incom.Resources.ContainsKey(key)).ForEach(o => o.StartAlarm());
                }
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Subtracts the price from holdings and then drops the positive entries, leaving only the
    /// resources that are short.
    /// </summary>
    public ResourceList GetResourcesDeficit(ResourceList price)
    {
        ResourceList res = playersResources - price;
        res.RemovePositiveValues();

        return res;
    }

    public bool EnoughResource(Sprite sprite, int count)
    {
        if (!playersResources.ContainsKey(sprite))
            return false;
        return playersResources[sprite] >= count;
    }

    public bool PayPrice(ResourceList _price)
    {
        // Negative price entries are removed first, so they neither block the payment nor refund
        // anything.
        ResourceList price = _price.Copy();
        price.RemoveNegativeValues();
        if (!EnoughResources(price, true))
            return false;

        // Deducts only after the full check has passed, so a failed payment leaves holdings
        // untouched.
        playersResources.RemResourceList(price);
        foreach (KeyValuePair<Sprite, int> resource in price)
        {
            if (ResourceList.IsNeedShow(resource.Key) && !ResourceList.isBase(resource.Key))
                CUIinventory.ChangeInventoryObject(resource.Key, -resource.Value);
        }

        UpdateResourceStrings();
        return true;
    }

    /// <summary>
    /// Applies the percent bonus first and the flat bonus second, with integer division. For
    /// example, 30 with 20% and +5 gives 30*120/100 = 36, then 41. The flat bonus is only added to
    /// positive amounts.
    /// </summary>
    public ResourceList UseAllIncomeResourcesBonus(ResourceList incom)
    {
        ResourceList incomCopy = incom.Copy();
        foreach (Sprite resource in bonus_income_resource_percent.Keys)
        {
            if (incomCopy.ContainsKey(resource))
            {
                incomCopy[resource] = incomCopy[resource] * (bonus_income_resource_percent[resource] + 100) / 100;
            }
        }
        foreach (Sprite resource in bonus_income_resource.Keys)
        {
            if (incomCopy.ContainsKey(resource) && incomCopy[resource] > 0)
            {
                incomCopy[resource] = incomCopy[resource] + bonus_income_resource[resource];
            }
        }
        return incomCopy;
    }
    /// <summary>
    /// Same order as the list version, but the flat bonus is added even when count is zero.
    /// </summary>
    public int UseAllIncomeResourcesBonus(Sprite res, int count)
    {
        if (res == null)
            return count;
            return count * (bonus_income_resource_percent[res] + 100) / 100 + bonus_income_resource[res];
    }

    /// <summary>
    /// Bonuses add up across calls and apply in UseAllIncomeResourcesBonus.
    /// </summary>
    public void AddBonusIncomeResource(Sprite sprite, int count)
    {
        if (sprite == null)
            return;
        bonus_income_resource.AddResource(sprite, count);
    }

    public void AddBonusIncomeResourcePercent(Sprite sprite, int count)
    {
        bonus_income_resource_percent.AddResource(sprite, count);
    }


    /// <summary>
    /// Called after Unity deserializes this component, which publishes the inspector sprites as the
    /// static base-resource set that ResourceList uses.
    /// </summary>
    public void OnAfterDeserialize()
    {
        ResourceList.BaseResources = BaseResources;
    }

    /// <summary>
    /// The title comes from the text key scene_name + "_title". Old listeners are removed first, so
    /// opening the panel again does not stack scene changes.
    /// </summary>
    public void ShowSimplePanel(string scene_name)
    {
        Panel panel = transform.Find("simple_panel").GetComponent<Panel>();
        panel.transform.Find("title").GetComponent<Text>().text = TextReplaceController.GetTextByKey(scene_name + "_title");
        panel.Open();
        panel.transform.Find("yes_button").GetComponent<Button>().onClick.RemoveAllListeners();
        panel.transform.Find("yes_button").GetComponent<Button>().onClick.AddListener(() => MoveToScene(scene_name));
    }

    /// <summary>
    /// Only sprites whose name contains "Scroll" open the panel, and any other sprite closes it.
    /// While it is open, game time and all sounds are paused.
    /// </summary>
    public void ShowScrollPanel(Sprite sprite)
    {
        bool show = sprite.name.Contains("Scroll");
        if (show)
            scroll_panel.Open();
        else
            scroll_panel.Close();

        SoundManager.SetAllSoundPause(show);
        Time.timeScale = show ? 0 : 1;
        if (show)
        {
            scroll_panel.transform.Find("Text").GetComponent<Text>().text = TextReplaceController.GetTextByKey(sprite.name);
            scroll_panel.transform.Find("Image").GetComponent<Image>().sprite = sprite;
        }
    }

    /// <summary>
    /// Sets the profile's AfterCartooneScene to MapScene first. The continue button goes to the
    /// next cartoon, or to the map when there is none; "Restart" reloads the scene; any other
    /// string is used as a scene name.
    /// </summary>
    public void MoveToScene(string button_name)
    {
        ProfileManager.SetString("AfterCartooneScene", "MapScene");
        if (button_name == "continue_button")
        {
            if (CLevelConfig.Instance.next_cartoon != "")
            {
                SceneManager.Instance.MoveToScene(CLevelConfig.Instance.next_cartoon);
            }
            else
            {
                SceneManager.Instance.MoveToScene("MapScene");
            }
        }
        else if (button_name == "Restart")
        {
            SceneManager.Instance.RestartScene();
        }
        else
        {
            SceneManager.Instance.MoveToScene(button_name);
        }
    }

    /// <summary>
    /// Alarms the first object at that point whose DangerWeight is above zero.
    /// </summary>
    public void ShowDanger(Point dangerPoint)
    {
        var dangerObjet = dangerPoint.objects.Find(obj => obj.DangerWeight > 0);
        if (dangerObjet)
            dangerObjet.StartAlarm();
    }
    public void OnBeforeSerialize() { }
}

}
