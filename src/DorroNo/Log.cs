using GameAnalyticsSDK;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Trace and Exception go to the Unity console, while Warning and Error are sent to
    /// GameAnalytics as error events rather than to the console. Members marked Conditional DEVTEST
    /// are removed at the call site when that symbol is not defined.
    /// </summary>
    public static class Log
    {
        private static IEventLogger mEventLogger;

        /// <summary>
        /// Used by every builder that Event creates afterwards. A null logger makes End only log a
        /// warning.
        /// </summary>
        public static void SetEventLogger(IEventLogger logger)
        {
            mEventLogger = logger;
        }

        /// <summary>
        /// 호출한 메소드 정보를 가져옵니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void MethodName()
        {
            // Frame 1 is the caller of this method. The method is looked up but not used.
            var trace = new StackTrace();
            var method = trace.GetFrame(1).GetMethod();
        }

        /// <summary>
        /// 호출한 메소드 정보를 가져옵니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void MethodName(UnityEngine.Object context)
        {
            var trace = new StackTrace();
            var method = trace.GetFrame(1).GetMethod();
        }

        /// <summary>
        /// 호출한 메소드 정보를 가져옵니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void MethodName(string message)
        {
            var trace = new StackTrace();
            var method = trace.GetFrame(1).GetMethod();
        }

        /// <summary>
        /// 호출한 메소드 정보를 가져옵니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void MethodName(string format, params object[] args)
        {
            var trace = new StackTrace();
            var method = trace.GetFrame(1).GetMethod();
        }

        /// <summary>
        /// 이벤트 로그의 레코드를 시작합니다.
        /// 예) Log.Event("Battle").AddMessage("유저 레벨, {0}", 1).AddParameter("주둔지", 3).AddPlatform().End();
        /// </summary>
        public static EventLoggerBuilder Event(string category)
        {
            // The logger is captured when the builder is created, so changing it later has no
            // effect on builders already made.
            return new EventLoggerBuilder(mEventLogger, category);
        }

        /// <summary>
        /// 릴리즈 코드에도 포함되는 로그. 게임의 주요 업무 흐름에 남기면 좋음.
        /// 남용 금지
        /// </summary>
        public static void Trace(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        /// <summary>
        /// 릴리즈 코드에도 포함되는 로그. 게임의 주요 업무 흐름에 남기면 좋음.
        /// 남용 금지
        /// </summary>
        public static void Trace(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        /// <summary>
        /// Any serialisation failure is logged as a warning instead of being thrown, and the inner
        /// exception is preferred when there is one.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Serialize(object obj, string title = "Json deserialized :")
        {
            try
            {
                string json = JsonConvert.SerializeObject(obj, Formatting.Indented);
                UnityEngine.Debug.Log(string.Join("\n", title, json));
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    UnityEngine.Debug.LogWarningFormat("{0}, {1}", title, e.InnerException.ToString());
                }
                else
                {
                    UnityEngine.Debug.LogWarningFormat("{0}, {1}", title, e.ToString());
                }
            }
        }

        /// <summary>
        /// 디버그 모드일때만 동작하는 로그입니다.
        /// DEVTEST 표기법을 사용하면, 블록내의 코드는 빌드되지 않습니다.
        /// 문자열 해싱등 단순 치환연상이 아닌경우 DEVTEST를 사용하여 디버그 정보를
        /// 제어해야 합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        /// <summary>
        /// 디버그 모드일때만 동작하는 로그입니다.
        /// DEVTEST 표기법을 사용하면, 블록내의 코드는 빌드되지 않습니다.
        /// 문자열 해싱등 단순 치환연상이 아닌경우 DEVTEST를 사용하여 디버그 정보를
        /// 제어해야 합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Debug(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void Warning(string message)
        {
            // Warnings are reported only to GameAnalytics, so nothing appears in the Unity
            // console.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, message);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void Warning(string format, params object[] args)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, string.Format(format, args));
        }

        /// <summary>
        /// 디버그 모드일때만 동작하는 로그입니다.
        /// DEVTEST 표기법을 사용하면, 블록내의 코드는 빌드되지 않습니다.
        /// 문자열 해싱등 단순 치환연상이 아닌경우 DEVTEST를 사용하여 디버그 정보를
        /// 제어해야 합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void EditorWarning(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void ErrorIfTrue(bool cond, string message)
        {
            // Logs only when the condition is true.
            if (!cond)
                return;

            Error(message);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void ErrorIfTrue(bool cond, string format, params object[] args)
        {
            if (!cond)
                return;

            Error(format, args);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void ErrorIfFalse(bool cond, string message)
        {
            // Logs only when the condition is false.
            if (cond)
                return;

            Error(message);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void ErrorIfFalse(bool cond, string format, params object[] args)
        {
            if (cond)
                return;

            Error(format, args);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void Error(string message)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, message);
        }

        /// <summary>
        /// 릴리즈에서도 로그를 남깁니다.
        /// </summary>
        public static void Error(string format, params object[] args)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, string.Format(format, args));
        }

        /// <summary>
        /// 디버그 모드일때만 동작하는 로그입니다.
        /// DEVTEST 표기법을 사용하면, 블록내의 코드는 빌드되지 않습니다.
        /// 문자열 해싱등 단순 치환연상이 아닌경우 DEVTEST를 사용하여 디버그 정보를
        /// 제어해야 합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void EditorError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }

        /// <summary>
        /// 디버그 모드일때만 동작하는 로그입니다.
        /// DEVTEST 표기법을 사용하면, 블록내의 코드는 빌드되지 않습니다.
        /// 문자열 해싱등 단순 치환연상이 아닌경우 DEVTEST를 사용하여 디버그 정보를
        /// 제어해야 합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void EditorError(string format, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        /// <summary>
        /// 객체가 null이면 호출한 메소드 정보를 가져옵니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void NullTest(object o)
        {
            if (o == null)
            {
                var trace = new StackTrace();
                var method = trace.GetFrame(1).GetMethod();
            }
        }

        /// <summary>
        /// 디버그 모드일때만 동작합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Assert(bool condition)
        {
            var trace = new StackTrace();
            var method = trace.GetFrame(1).GetMethod();
        }

        /// <summary>
        /// 디버그 모드일때만 동작합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Assert(bool condition, string message)
        {
        }

        /// <summary>
        /// 디버그 모드일때만 동작합니다.
        /// </summary>
        [Conditional("DEVTEST")]
        public static void Assert(bool condition, string format, params object[] args)
        {
        }

        public static void Exception(Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }
    }
}
