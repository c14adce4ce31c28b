/*
 * Instantiates the linked prefab as a child during Awake and keeps it inactive until Start, which
 * activates it unless InactiveOnStart is set. LoadAndReplace destroys the current child instance,
 * loads another prefab by name through ResourceManager, instantiates it under this transform and
 * returns it.
 */
using System;
using UnityEngine;

namespace DorroNo
{

    /// <summary>
    /// Prefab 객체를 참조하는 컴포넌트
    /// </summary>
    public class PrefabLinker : MonoBehaviour
    {
        public GameObject Prefab;

        public bool InactiveOnStart;

        private GameObject m_instance;

        public void Awake()
        {
            if (Prefab != null)
            {
                m_instance = Instantiate(Prefab, transform);
                m_instance.SetActive(false);
            }
        }

        public void Start()
        {
            if (InactiveOnStart == false)
            {
                if (m_instance != null)
                {
                    m_instance.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 프리팹 에셋을 재로딩 후 컨테이너에 보관합니다.
        /// </summary>
        /// <returns>생성 된 프리팹의 인스턴스</returns>
        public GameObject LoadAndReplace(string prefabName)
        {
            if (m_instance != null)
            {
                // The old instance is removed first, so after a failed load the object has no
                // child instance and null is returned.
                UnityEngine.Object.Destroy(m_instance);
                m_instance = null;
            }

            Prefab = ResourceManager.LoadPrefab(prefabName);
            if (Prefab != null)
            {
                Prefab.name = "prefab:" + prefabName;
                // The new instance is not deactivated here, unlike in Awake.
                m_instance = Instantiate(Prefab,transform);
                if (m_instance != null)
                {
                    return m_instance;
                }
            }

            Log.Warning("[PrefabLinker.LoadAndReplace] Prefab resource not found.", prefabName);
            return null;
        }
    }

}
