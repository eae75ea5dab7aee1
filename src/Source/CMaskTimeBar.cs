/*
 * Time bar variant that draws its fill fraction as the alpha cutoff of a SpriteMask instead of
 * resizing the sprite.
 */
using UnityEngine;

namespace game
{
    public class CMaskTimeBar : CTimeBar
    {
        private SpriteMask mask;

        void Awake()
        {
            mask = GetComponent<SpriteMask>();
            base.Awake();
        }

        protected override void SetImageFilling(float f)
        {
            mask.alphaCutoff = f;
        }

    }

}
