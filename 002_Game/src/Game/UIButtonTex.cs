// The project's own button whose looks are textures: normalSprite names the texture path that
// the button's target texture shows in its normal state.
using UnityEngine;

namespace Game
{
    public class UIButtonTex : UIButton
    {
        [SerializeField]
        private string mNormalTex;

        public override string normalSprite
        {
            get { return mNormalTex; }
            set
            {
                mNormalTex = value;
                if (tweenTarget == null)
                    return;
                UITextureDynamic tex = tweenTarget.GetComponent<UITextureDynamic>();
                if (tex != null)
                    tex.texPath = value;
            }
        }
    }
}
