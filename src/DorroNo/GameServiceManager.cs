/*
 * A MonoBehaviour that owns a list of services. It creates each service, ticks it on every
 * FixedUpdate and releases all of them on destroy. The first instance to wake becomes the static
 * Instance and survives scene loads. Services are found by exact runtime type. Adding the same
 * type twice keeps both, but FindService returns the first one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    public class GameServiceManager : MonoBehaviour
    {
        protected static GameServiceManager m_instance;

        public static GameServiceManager Instance
        {
            get { return m_instance; }
        }

        private List<IService> m_serviceList = new List<IService>();

        public Coroutine RunCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        /// <summary>
        /// The service gets this manager and runs Initialize before it joins the list, so it is not
        /// updated before it is initialized.
        /// </summary>
        public T AddService<T>() where T : IService, new()
        {
            var service = new T();
            service.SetServiceManager(this);
            service.Initialize();

            m_serviceList.Add(service);
            return service;
        }

        public bool Contains<T>() where T : class, IService
        {
            return FindService<T>() != null;
        }

        public T FindService<T>() where T : class, IService
        {
            // The type must match exactly. Asking for a base class or an interface does not find a
            // derived service.
            var service = m_serviceList.Find(s => s.GetType() == typeof (T));
            if (service != null)
            {
                return service as T;
            }

            return null;
        }

        public void RemoveService<T>() where T : class, IService
        {
            var service = FindService<T>();
            if (service != null)
            {
                service.Release();
                m_serviceList.Remove(service);
            }
        }

        protected void Awake()
        {
            // A second manager only logs an error. It stays alive but does not become Instance and
            // is not kept across scene loads.
            if (m_instance != null)
            {
                Log.Error("ServiceManager가 이미 존재합니다.");
                return;
            }

            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }

        protected void FixedUpdate()
        {
            // Services are updated in the order they were added, once per physics step.
            for (int i = 0; i < m_serviceList.Count; i++)
            {
                m_serviceList[i].Update();
            }
        }

        protected void OnDestroy()
        {
            StopAllCoroutines();

            // Services are released in reverse order of addition, so each one is released before
            // the services added ahead of it.
            for (int i = m_serviceList.Count - 1; i >= 0; i--)
            {
                m_serviceList[i].Release();
                m_serviceList.RemoveAt(i);
            }

            // Assets 릴리즈
            if (m_instance == this)
            {
                ResourceManager.Clear();
            }
        }
    }
}
