/*
 * Gives the property panel the creative item being made, and gives the detail panel the ironworker
 * itself.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class makingDetail : MonoBehaviour
    {
		public genPropertyPanel panelGenProperty;
		public makingDetailItem panelMakingDetail;

        public void SetData(GladiatorData gd)
        {
            CreativeItem item = Game.creative.GetCreativeItem(gd.making_item);
            panelGenProperty.SetData(item);
            panelMakingDetail.SetData(gd);
        }
	}
}
