// The marker of a drawn attack: shows the gesture's shape (the body part aimed at) where it was
// drawn, then rides on the fighter's head on the battle bar until it is deleted.
using UnityEngine;

namespace Game
{
    public class attackPartIndicator : MonoBehaviour
    {
        /// <summary>Name of the recognised gesture template.</summary>
        public string shape;
        /// <summary>The head the marker sits on, once moved there.</summary>
        public GameObject target;

        public void Set(string shape)
        {
            this.shape = shape;
        }

        public void MoveTo(GameObject target)
        {
            this.target = target;
            if (target != null)
                transform.position = target.transform.position;
        }

        public void Delete()
        {
            target = null;
            Destroy(gameObject);
        }

        void LateUpdate()
        {
            if (target != null)
                transform.position = target.transform.position;
        }
    }
}
