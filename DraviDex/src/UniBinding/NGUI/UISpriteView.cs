/*
 * Shows a bound value as the sprite name of an NGUI UISprite. A null value falls back to the
 * sprite name set in the scene, and the sprite can optionally be resized to its pixel size after
 * each change.
 */
using UnityEngine;

namespace UniBinding.NGUI
{
    public class UISpriteView : View
    {
        #region Private fields

        /// <summary>
        /// Filled in Start; it stays null if no sprite is found by then.
        /// </summary>
        private string _defaultSpriteName;

        [SerializeField]
        private UISprite _sprite;
        #endregion

        #region Public fields

        public bool makePixelPerfect;

        #endregion

        #region Public methods

        public UISprite Sprite
        {
            get
            {
                return _sprite;
            }
            set
            {
                _sprite = value;
            }
        }
        #endregion

        #region Overrided methods

        public override void Awake()
        {
            base.Awake();
            if (Sprite == null)
            {
                Sprite = GetComponent<UISprite>();
            }
        }

        /// <summary>
        /// The sprite name set in the scene is remembered as the default before the first refresh;
        /// the shown name is then passed to SetPropertyValue.
        /// </summary>
        public override void Start()
        {
            _defaultSpriteName = Sprite != null ? Sprite.spriteName : null;
            base.Start();
            if (Sprite != null)
            {
                SetPropertyValue(Sprite.spriteName, true);
            }
        }

        protected override void OnViewChanged(object value)
        {
            if (Sprite != null)
            {
                // Example: a null value restores the remembered name, while the value 5 sets the
                // name '5'.
                Sprite.spriteName = value == null ? _defaultSpriteName : value.ToString();
                if (makePixelPerfect)
                {
                    Sprite.MakePixelPerfect();
                }
            }
        }
        #endregion
    }
}
