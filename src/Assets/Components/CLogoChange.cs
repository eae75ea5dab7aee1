using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Скрипт, по координоначии потребовался для смены логотипа на корпоротивном на индивдуальный(см. файл upload)
    /// </summary>
    public class CLogoChange : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            LoadLogoSprite();
        }


        void LoadLogoSprite()
        {
            // The image takes logo.png from StreamingAssets/Logos at its native size.
            string fullName = Application.streamingAssetsPath + "/Logos/logo.png";

            var graph = GetComponent<Image>();
            graph.sprite = CommonIncludes.LoadNewSprite(fullName, graph.sprite, 100);
            graph.SetNativeSize();
        }
    }
}
