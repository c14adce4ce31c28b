using System.Collections.Generic;

namespace DorroNo
{
    /// <summary>
    /// Receives the events built by Log.Event(...).End().
    /// </summary>
    public interface IEventLogger
    {
        void OnEvent(string category, Dictionary<string, object> param);
    }
}
