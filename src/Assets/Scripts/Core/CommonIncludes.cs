/*
 * Shared helpers: a vector filled with NaN and a loader that turns a PNG file on disk into a
 * centred sprite, falling back when the file is missing or unreadable.
 */
using System.IO;
using UnityEngine;

namespace game
{
    public static class CommonIncludes
    {
        /// <summary>
        /// NaN is unequal even to itself, so test for this value with float.IsNaN rather than ==.
        /// </summary>
        public static readonly Vector3 NanVector3 = new Vector3(float.NaN, float.NaN, float.NaN);

        /// <summary>
        /// Загружает картинку из PNG-файла, если файла нет - возвращает fallback
        /// </summary>
        public static Sprite LoadNewSprite(string path, Sprite fallback, float pixelsPerUnit)
        {
            if (!File.Exists(path))
                return fallback;
            // The 2x2 size is only a start, because LoadImage resizes the texture to the decoded
            // image.
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(path)))
                return fallback;
            // The rect covers the whole texture, and the pivot sits at its centre.
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            sprite.name = Path.GetFileNameWithoutExtension(path);
            return sprite;
        }
    }
}
