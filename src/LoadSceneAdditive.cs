/*
 * On Start, loads each listed build-index scene additively, in list order, next to the scenes
 * already open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneAdditive : MonoBehaviour
{
    [SerializeField] private List<int> levels = new List<int>();
    void Start()
    {
        foreach (int level in levels)
        {
            SceneManager.LoadScene(level, LoadSceneMode.Additive);
        }
    }

}
