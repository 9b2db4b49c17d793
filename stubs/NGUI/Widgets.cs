// Stand-in for NGUI 2.x widgets (UIWidget, UISprite, UILabel, UITexture, UIFont): components that keep the
// values the game gives them. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField]
	private Color mColor = Color.white;

	private UIPanel mPanel;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>
	/// The panel the widget belongs to: the nearest UIPanel on its object or a parent.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			}
			return mPanel;
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField]
	private string mSpriteName;

	[SerializeField]
	private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>
	/// Filled part of the sprite, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Sizes the sprite to its pixels in the atlas. No atlas is loaded, so the size stays as it is.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	[SerializeField]
	private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}
}

public class UITexture : UIWidget
{
}

public class UIFont : MonoBehaviour
{
}
