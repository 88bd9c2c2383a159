// Stand-in for the NGUI plug-in: widgets (labels, sprites, textures), panels, anchors and the text list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A drawn UI element: holds its colour, size, depth and pivot.</summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;

	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public virtual Texture mainTexture { get; set; }

	/// <summary>Sizes the widget to its content; a plain widget has none.</summary>
	public virtual void MakePixelPerfect() { }
}

/// <summary>Base of the sprite-like widgets: flip and fill.</summary>
public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Flip flip = Flip.Nothing;
	public float fillAmount = 1f;
}

/// <summary>A sprite of an atlas, named by spriteName.</summary>
public class UISprite : UIBasicSprite
{
	public string spriteName;
}

/// <summary>A widget that draws a texture.</summary>
public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	/// <summary>Sizes the widget to its texture.</summary>
	public override void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

/// <summary>A widget that draws a Unity sprite.</summary>
public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
	string mText = string.Empty;

	public Font trueTypeFont;
	public FontStyle fontStyle = FontStyle.Normal;
	public int fontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}
}

/// <summary>A group of widgets drawn together: holds depth and alpha.</summary>
public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
}

/// <summary>Keeps an object at a side of the screen; holds its pixel offset.</summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset = Vector2.zero;
}

/// <summary>A scrolling list of text paragraphs, shown in textLabel when one is set.</summary>
public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;
	public List<string> paragraphs = new List<string>();

	public void Add(string text)
	{
		paragraphs.Add(text);
		while (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", paragraphs);
	}
}
