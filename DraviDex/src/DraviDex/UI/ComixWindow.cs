/*
 * A dialog whose ComixName is the sprite name of its assigned UISprite; with no sprite set,
 * reading gives null and writing is ignored.
 */
using VALTANIX;
using UnityEngine;
 

namespace DraviDex.UI
{
    public class ComixWindow : UIDialogWindow
    {
        public UISprite sprite;

        public string ComixName
        {
            get
            {
                return sprite != null ? sprite.spriteName : null;
            }
            set
            {
                if (sprite != null)
                    sprite.spriteName = value;
            }
        }
    }
}
