/*
 * Holds the bag type filter chosen by a group button.
 */
using UnityEngine;
using Game;

public class bagGroupButton : MonoBehaviour
{
    public BagManager.Type type;
}
