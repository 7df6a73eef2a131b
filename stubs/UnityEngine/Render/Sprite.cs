// Stand-in for UnityEngine's Sprite and SpritePackingMode (plain, in-process): a named image. As in Unity,
// packingMode may be read only for a sprite packed into an atlas and throws otherwise; a placeholder is
// not packed unless the host sets packed.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public bool packed;
        internal SpritePackingMode mode = SpritePackingMode.Tight;

        public SpritePackingMode packingMode
        {
            get
            {
                if (!packed) throw new ArgumentException("Sprite is not packed.");
                return mode;
            }
        }
    }

    public enum SpritePackingMode
    {
        Tight = 0,
        Rectangle = 1
    }
}
