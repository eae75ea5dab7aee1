/*
 * Inventory strip. OnEnable wraps every child of inventory_panel except the last two as a slot.
 * The static ChangeInventoryObject adds a count to the slot already showing that sprite, or else
 * claims the first empty one; if neither exists, the change is dropped. Each CInventoryUIObject
 * holds one slot's icon, count text and particle effect, and starts hidden with no icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{

    public class CUIinventory : MonoBehaviour
    {
        /// <summary>
        /// Set by whichever instance was enabled most recently; the static method does nothing
        /// until one exists.
        /// </summary>
        static CUIinventory Instance;
        CInventoryUIObject[] inventoryUI_list;
        public GameObject inventory_panel;

        private void OnEnable()
        {
            Instance = this;
            // Slots map to the panel's children in order, leaving out the last two.
            inventoryUI_list = new CInventoryUIObject[inventory_panel.transform.childCount - 2];
            for (int i = 0; i<inventoryUI_list.Length; ++i)
            {
                Transform childT = inventory_panel.transform.GetChild(i);
                inventoryUI_list[i] = new CInventoryUIObject(childT.gameObject);
            }
        }
        void Start()
        {
        }

        public static void ChangeInventoryObject(Sprite _sprite, int _count)
        {
            if (Instance == null) return;
            if (_sprite == null) return;

            for (int i=0; i < Instance.inventoryUI_list.Length; ++i) // если есть такой спрайт уже, то просто добавляем
            {
                CInventoryUIObject e = Instance.inventoryUI_list[i];
                if (e.getIconSprite() == _sprite)
                {
                    e.changeCount(_count);
                    return;
                }
            }

            for (int i = 0; i < Instance.inventoryUI_list.Length; ++i) // иначе ищем пустую клетку
            {
	            CInventoryUIObject e = Instance.inventoryUI_list[i];
                if (e.getIconSprite() == null)
	            {
		            e.setIconSprite(_sprite);
		            e.changeCount(_count);
                    return;
	            }
            }
        }
    }
    class CInventoryUIObject
    {
        GameObject base_image;
        Image icon_image;
        Text count_text;
        ParticleSystem flash;

        int count;

        public CInventoryUIObject(GameObject _base_image)
        {
            base_image = _base_image;
            // The icon is the second Image found, since GetComponentsInChildren lists the slot's
            // own Image first when it has one.
            icon_image = base_image.GetComponentsInChildren<Image>()[1];
            count_text = base_image.GetComponentInChildren<Text>();

            flash = base_image.GetComponentInChildren<ParticleSystem>() ;

            count = 0;

            setIconSprite(null);
            base_image.SetActive(false);
        }

        /// <summary>
        /// Adds to the running count, with negative values subtracting, then shows the slot and
        /// stops its particle effect on every change.
        /// </summary>
        public void changeCount(int add)
        {
            count += add; count_text.text = count.ToString();
            base_image.SetActive(true);
            flash.Stop();
        }

        public Sprite getIconSprite()
        {
            return icon_image.sprite;
        }

        public void setIconSprite(Sprite _sprite)
        {
            icon_image.sprite = _sprite;
        }

        public Vector2 getPosition()
        {
            return base_image.transform.position;
        }
    }
}
