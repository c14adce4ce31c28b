/*
 * Forwards each analytics event to the Facebook SDK as an app event named by the category, with no
 * value to sum and the parameters passed through.
 */
using Facebook.Unity;
using System.Collections.Generic;

namespace DorroNo.External
{
    /// <summary>
    /// 페이스북 분석 로거.
    /// </summary>
    public class FacebookEventLogger : IEventLogger
    {
        public void OnEvent(string category, Dictionary<string, object> param)
        {
            FB.LogAppEvent(category, null, param);
        }
    }

}
