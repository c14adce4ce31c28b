/*
 * Holds the star objects of one constellation prefab and switches them on or off by list index.
 */
using System.Collections.Generic;
using DorroNo;
using UnityEngine;

public class Constellation : XBehaviour
{
    private List<GameObject> m_starList = new List<GameObject>();

    protected override void OnInit()
    {
        // Tries the names S-01 up to S-NN, where NN is the child count, and skips any that are
        // missing; after a gap, each later star moves down one index.
        for (int i = 0; i < transform.childCount; i++)
        {
            string childName = "S-" + string.Format("{0:00}", (i + 1));
            GameObject temp = GameObjectEx.FindChild(this.gameObject, childName);
            if (temp == null)
                continue;
                       
            m_starList.Add(temp);
        }
    }

    protected override void OnRelease()
    {
        for(int i = 0; i < m_starList.Count; i++)
        {
            m_starList[i] = null;
        }
        
        m_starList.Clear();
        
        base.OnRelease();       
    }

    public void ActiveStar(int index)
    {
        // Out-of-range or null entries are ignored, so callers may pass indices up to any star
        // count, even one larger than the list.
        if (index < 0 || index > m_starList.Count - 1)
        {
            return;
        }

        if (m_starList[index] == null)
        {
            return;
        }

        m_starList[index].SetActive(true);
    }

    public void ActiveAllStar()
    {
        for (int i = 0; i < m_starList.Count; i++)
        {
            m_starList[i].SetActive(true);
        }
    }

    public void ResetStar()
    {
        for (int i = 0; i < m_starList.Count; i++)
        {
            m_starList[i].SetActive(false);
        }
    }    
}
