// The project's own texture widget: a UITexture whose texture is loaded by path through the
// game's resources ("UI/PageSelect", "Icon/IconCoin", ...); a null or empty path clears it.
using UnityEngine;

public class UITextureDynamic : UITexture
{
    [SerializeField]
    private string mTexPath;

    public string texPath
    {
        get { return mTexPath; }
        set
        {
            mTexPath = value;
            if (string.IsNullOrEmpty(value) || Game.Game.resource == null)
                mainTexture = null;
            else
                mainTexture = Game.Game.resource.GetTexture2D(value);
        }
    }
}
