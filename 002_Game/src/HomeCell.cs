// Base of the home screen's cells (TrainingGround): each is set up for its slot index.
using UnityEngine;

public class HomeCell : MonoBehaviour
{
    public int index;

    public virtual void Init(int index)
    {
        this.index = index;
    }
}
