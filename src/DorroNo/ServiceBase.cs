/*
 * Base for services that expose a static Instance per concrete type. The constructor registers the
 * newest instance. A GameServiceManager is attached through SetServiceManager, and FindService
 * delegates lookups to it, so it has to be set before FindService is used.
 */
namespace DorroNo
{
    public abstract class ServiceBase<T> : IService
        where T : ServiceBase<T>
    {
        private static T m_instance;
        public static T Instance => m_instance;

        protected ServiceBase()
        {
            // Last constructed wins: creating a second instance replaces the first as Instance.
            m_instance = (T)this;
        }

        public abstract void Initialize();
        public abstract void Release();
        public abstract void Update();

        protected GameServiceManager ServiceManager { get; private set; }

        public void SetServiceManager(GameServiceManager serviceManager)
        {
            ServiceManager = serviceManager;
        }

        protected Tx FindService<Tx>() where Tx : class, IService
        {
            return ServiceManager.FindService<Tx>();
        }
    }
}
