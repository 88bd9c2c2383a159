// The arrow over the selected fighter (the one attacked, or one's own): shown on its target and
// following it; hidden when there is none.
using UnityEngine;

namespace Game
{
    public class attackTargetArrow : MonoBehaviour
    {
        public GameObject target;

        public void SetTarget(GameObject target)
        {
            this.target = target;
            gameObject.SetActive(target != null);
            if (target != null)
                transform.position = target.transform.position;
        }

        void LateUpdate()
        {
            if (target == null)
            {
                gameObject.SetActive(false);
                return;
            }
            transform.position = target.transform.position;
        }
    }
}
