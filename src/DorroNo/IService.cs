namespace DorroNo
{
    /// <summary>
    /// A service held and driven by GameServiceManager: SetServiceManager and Initialize when it is
    /// added, Update from the manager's FixedUpdate, Release when it is removed or the manager goes.
    /// </summary>
    public interface IService
    {
        void SetServiceManager(GameServiceManager serviceManager);
        void Initialize();
        void Release();
        void Update();
    }
}
