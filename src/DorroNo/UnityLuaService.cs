/*
 * Hosts an NLua state as a service. Initialize creates the state, opens the CLR bridge, imports
 * the System, UnityEngine, game assembly and DorroNo namespaces, aliases typeof to luanet.ctype,
 * then runs Main.lua from streaming assets if the file exists, logging Lua errors. Reload reloads
 * the active scene and rebuilds the state once it has loaded.
 */
using System;
using System.IO;
using NLua;
using NLua.Exceptions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace DorroNo
{
    public class UnityLuaService : ServiceBase<UnityLuaService>
    {
        private Lua L;

        public UnityLuaService()
        {
        }

        public override void Initialize()
        {
            L = new Lua();

            L.LoadCLRPackage();
            L.DoString(@"
                import 'System'
                import 'UnityEngine'
                import 'Assembly-CSharp'
                import 'DorroNo'

                typeof = luanet.ctype
            ", "chunk");

            // 빌드 후에도 실행 할 수 있는 코드
            string path = Path.Combine(Application.streamingAssetsPath, "Main.lua");
            if (File.Exists(path))
            {
                string lua = File.ReadAllText(path);

                try
                {
                    // A Lua error is logged and swallowed, so the service stays initialized with
                    // whatever the script set up before it failed.
                    L.DoString(lua, "chunk");
                }
                catch (LuaException ex)
                {
                    Debug.LogError(FormatException(ex));
                }
            }
        }

        public override void Release()
        {
            L.Dispose();
            L = null;
        }

        public override void Update()
        {
        }

        public void Reload()
        {
            Scene scene = SceneManager.GetActiveScene();
            // Subscribing before loading makes sure the load is seen; the handler removes itself,
            // so each Reload rebuilds the state once.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene(scene.name);
        }

        private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Release();
            Initialize();
        }

        private string FormatException(LuaException e)
        {
            // Drops the last two characters of Source, or uses "<no source>" when it is empty.
            string source = !string.IsNullOrEmpty(e.Source) ? e.Source.Substring(0, e.Source.Length - 2) : "<no source>";
            return string.Format("{0}\nLua (at {2})", e.Message, string.Empty, source);
        }
    }
}
