/*
 * Applies the serialized sorting layer and order to the particle system's renderer at Start. It
 * then checks each physics step and destroys the whole GameObject once the system is no longer
 * alive.
 */
using UnityEngine;

namespace DorroNo
{
    [RequireComponent(typeof (ParticleSystem))]
    public class ParticlePolicy : MonoBehaviour
    {
        [HideInInspector]
        public string SortingLayer;

        [HideInInspector]
        public int SortingOrder;

        private ParticleSystem m_fx;

        protected void Start()
        {
            m_fx = GetComponent<ParticleSystem>();

            // override sorting layer
            var renderer = m_fx.GetComponent<Renderer>();
            renderer.sortingLayerName = SortingLayer;
            renderer.sortingOrder = SortingOrder;
        }

        protected void FixedUpdate()
        {
            if (m_fx.IsAlive() == false)
            {
                Destroy(gameObject);
            }
        }

    }
}
