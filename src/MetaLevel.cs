/*
 * Tracks experience toward levels and reveals one group of objects for each level gained. Start
 * hides every object in every group. Each xpUP call either adds a fixed amount of XP or levels up.
 * completePercentage reports levels reached as a share of the group count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MetaLevel : MonoBehaviour
{

    [SerializeField] private List<LevelContainer> _prefablist = new List<LevelContainer>();
    [SerializeField] int[] _xpcap;
    [SerializeField] int _deltaxp;
    private int _level;
    private int _xp;
    private int _lastlevel;

    private void Start()
    {
        for (int i = 0; i < _prefablist.Count; i++)
        {
            foreach (GameObject block in _prefablist[i].m_List)
            {
                    block.SetActive(false);
            }
        }
    }

    public void xpUP()
    {
        // The cap check comes before the increment, so the level-up happens on the call after XP
        // passes the cap, and that call adds no XP.
        if (_xp > _xpcap[_level])
        {
            leveledUP();
        }
        else
        {
            _xp += _deltaxp;
        }
    }

    private void leveledUP()
    {
        _level++;
        _xp = 0;
        if(_level != _lastlevel && _level <= _prefablist.Count)
        {
            // After the increment _level counts from 1, so reaching level 1 shows the group at
            // index 0.
            foreach (GameObject block in _prefablist[_level-1].m_List)
                block.SetActive(true);
            _lastlevel = _level;
        }
    }

    public int completePercentage()
    {
        // With 4 groups at level 2, this gives 0.25 * 2 * 100 = 50.
        return (int)((1.0f / _prefablist.Count) * _level * 100);
    }

}
