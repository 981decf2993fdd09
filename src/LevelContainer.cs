/*
 * A serializable holder for one list of game objects, used as one level's group.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelContainer
{
    [SerializeField] public  List<GameObject> m_List;
}
