/*
 * Checks internet access and keeps that check repeating. InternetAccess requests a fixed HTTPS
 * page with a 5 second limit. It counts as success only on a 2xx-range status whose first 80
 * characters contain an expected marker, and it reports the result through a callback and the
 * static IsConnected flag. KeepAlive runs that check while enabled: OnEnable calls Perform, which
 * runs PerformAsync, stores Available or Unavailable in Status and schedules Perform again 3
 * seconds later. OnDisable cancels the scheduled call and any running check. The static
 * constructor installs a process-wide certificate validation callback on ServicePointManager.
 */
using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using UnityEngine;

namespace DorroNo
{
    public static class InternetAccess
    {
        private static bool isHtmlOK = false;

        public static bool IsConnected { get { return isHtmlOK; } }

        public delegate void HandleHtmlResult(bool success, float responseTime);
        public static IEnumerator WaitForHtml(HandleHtmlResult callback)
        {
            // Reset first, so IsConnected reads false while a check is running and after any
            // failed check.
            isHtmlOK = false;

            float startTime = Time.time;

            string html = string.Empty;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create("https://www.google.com");
            req.Timeout = 5000;
            // HttpWebRequest.Timeout does not apply to BeginGetResponse, so the coroutine enforces
            // the limit itself: 5000 ms becomes a deadline 5 seconds of unscaled real time away.
            float abortTime = Time.realtimeSinceStartup + req.Timeout / 1000f;
            var iasync = req.BeginGetResponse((ar) => { }, null);
            yield return new WaitUntil(() => iasync.IsCompleted || Time.realtimeSinceStartup >= abortTime);
            // After Abort, EndGetResponse throws. The catch logs it and error stays true, so the
            // callback receives false.
            if (!iasync.IsCompleted)
                req.Abort();

            bool error = true;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(iasync))
                {
                    // Only status codes 200 through 298 count as success.
                    error = (int)response.StatusCode >= 299 || (int)response.StatusCode < 200;

                    if (!error)
                    {
                        using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                        {
                            const int preReadLength = 80;

                            char[] buffer = new char[preReadLength];
                            // A single Read may return fewer than 80 characters; the unused slots
                            // stay '\0', and the marker must fall within the text actually read.
                            sr.Read(buffer, 0, buffer.Length);
                            html = new string(buffer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("[KeepAlive] Exception, {0}", ex.Message);
            }

            if (!error && html.Contains(@"itemtype=""http://schema.org/WebPage"""))
            {
                isHtmlOK = true;

                // Response time is in milliseconds measured with Time.time; for example, 0.35 s
                // gives 350.
                callback((true), (Time.time - startTime) * 1000f);
                yield break;
            }

            // Every failure path reports a response time of -1.
            callback(false, -1);
        }
    }

    public class KeepAlive : MonoBehaviour
    {
        public const float kPingTestTime = 3.0f;
        public const int kPingTestCountForHtmlTest = 5;

        public enum NetStatus
        {
            NotChecked,
            Available,
            Unavailable,
        }

        public delegate void HandlePerformResult(bool success);

        private Coroutine m_coroutine = null;

        static KeepAlive()
        {
            // Runs once, before KeepAlive is first used. The callback applies to every
            // HttpWebRequest in the process, including the one in InternetAccess.
            if (CertificateCallback == null)
            {
                CertificateCallback = new System.Net.Security.RemoteCertificateValidationCallback(TrustCertificate);
            }
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateCallback;

        }

        public NetStatus Status
        {
            get;
            private set;
        }

        protected void Awake()
        {
            Status = NetStatus.NotChecked;
        }

        /// <summary>
        /// Calls to this method, including evaluation of their arguments, are removed unless
        /// KEEP_ALIVE_LOG_FULL is defined.
        /// </summary>
        [Conditional("KEEP_ALIVE_LOG_FULL")]
        public void PrintLog(string format, params System.Object[] arg)
        {
            Log.Trace(format, arg);
        }

        void Perform()
        {
            if (!this.enabled)
                return;

            // A non-null m_coroutine means a check is in flight, so a second call does not start
            // an overlapping one.
            if (m_coroutine != null)
                return;

            // The callback runs at the end of PerformAsync. It clears m_coroutine before
            // rescheduling so the next Perform passes the guard. One cycle takes the check's own
            // duration plus 3 seconds.
            m_coroutine = StartCoroutine(PerformAsync((bool success) =>
            {
                Status = success ? NetStatus.Available : NetStatus.Unavailable;
                m_coroutine = null;
                this.Invoke("Perform", kPingTestTime);
            }));
        }

        public IEnumerator PerformAsync(HandlePerformResult callback)
        {
            bool internetAvailable = false;

            yield return InternetAccess.WaitForHtml((success, responseTime) =>
            {
                internetAvailable = success;

                if (success)
                {
                    // The 800 ms threshold changes only the log text, not the result.
                    if (responseTime >= 800.0f)
                    {
                        PrintLog("[KeepAlive] ResponseTime:{0} (Slow)", responseTime);
                    }
                    else
                    {
                        PrintLog("[KeepAlive] Available. ResponseTime:{0}", responseTime);
                    }
                }
                else
                {
                    PrintLog("[KeepAlive] Unavailable.");
                }
            });

            callback(internetAvailable);
        }
        protected void OnEnable()
        {
            this.Status = NetStatus.NotChecked;
            Perform();
        }

        protected void OnDisable()
        {
            Status = NetStatus.NotChecked;
            // Cancels the pending next check and stops a check already running; OnEnable starts
            // checking again.
            CancelInvoke("Perform");
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
        }

        private static System.Net.Security.RemoteCertificateValidationCallback CertificateCallback;
        /// <summary>
        /// Accepts a certificate only when validation reported no SSL policy errors.
        /// </summary>
        private static bool TrustCertificate(System.Object unused, X509Certificate _unused, X509Chain __unused, SslPolicyErrors ___unused)
        {
            return ___unused == SslPolicyErrors.None;
        }

    }

}
