// Stand-in only (not a Unity API): how the engine runs scripts — messages found by reflection
// (public or private, the most-derived declaration wins), SendMessage, Start/Update loops, Invoke
// timers, coroutines and async operations. A throwing script is logged with Debug.LogException and
// the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal enum Resume { Frame, FixedUpdate, EndOfFrame }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The method `name` with `arity` parameters (-1: with none if there is one, else with one).
        static MethodInfo FindMethod(Type type, string name, int arity)
        {
            var key = (type, name, arity);
            if (s_methods.TryGetValue(key, out var found)) return found;
            if (arity < 0) found = FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
            else
                for (var t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == arity && !m.IsGenericMethodDefinition) { found = m; break; }
            return s_methods[key] = found;
        }

        static object Invoke(MethodInfo m, object target, object arg)
        {
            try
            {
                if (m.GetParameters().Length == 0) return m.Invoke(target, null);
                var p = m.GetParameters()[0].ParameterType;
                if (arg == null && p.IsValueType) arg = Activator.CreateInstance(p);
                // The start's `send` passes its argument as text: convert it to a simple parameter type.
                if (arg is string && p != typeof(string) && typeof(IConvertible).IsAssignableFrom(p))
                    arg = p.IsEnum ? Enum.Parse(p, (string)arg) : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
                // ... or, for a component parameter, name the object in the receiver's tree that carries it.
                else if (arg is string name && typeof(Component).IsAssignableFrom(p) && target is Component receiver)
                    arg = Array.Find(receiver.GetComponentsInChildren<Component>(true), c => c.name == name && p.IsInstanceOfType(c));
                return m.Invoke(target, new[] { arg });
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }

        // A Unity message (Awake, Update, OnApplicationPause(bool), ...) if the script has it.
        internal static object CallMessage(object target, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(target.GetType(), name, hasArg ? -1 : 0);
            if (m == null) return null;
            var result = Invoke(m, target, arg);
            if (name == "Start" && result is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
            return result;
        }
        internal static object CallByName(MonoBehaviour target, string name, object arg, bool hasArg)
        {
            // Unlike Unity, where Invoke only calls a method without parameters, this also falls
            // back to a one-parameter method and passes it a default value.
            var m = FindMethod(target.GetType(), name, hasArg ? 1 : 0) ?? FindMethod(target.GetType(), name, -1);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return null; }
            return Invoke(m, target, arg);
        }

        static bool Deliver(GameObject go, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                var m = FindMethod(c.GetType(), name, hasValue ? 1 : 0) ?? FindMethod(c.GetType(), name, -1);
                if (m == null) continue;
                any = true;
                Invoke(m, c, value);
            }
            return any;
        }
        static void NoReceiver(string name, SendMessageOptions options, bool any)
        {
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            NoReceiver(name, options, Deliver(go, name, value, hasValue));
        }
        internal static void SendMessageUpwards(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = go.m_transform; t != null; t = t.m_parent) any |= Deliver(t.m_gameObject, name, value, value != null);
            NoReceiver(name, options, any);
        }
        internal static void BroadcastMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            NoReceiver(name, options, Broadcast(go, name, value, true));
        }
        static bool Broadcast(GameObject go, string name, object value, bool self)
        {
            if (!self && !go.activeInHierarchy) return false;
            bool any = Deliver(go, name, value, value != null);
            foreach (var child in go.m_transform.m_children.ToArray()) any |= Broadcast(child.m_gameObject, name, value, false);
            return any;
        }

        static void RunStarts()
        {
            foreach (var b in s_behaviours.ToArray())
                if (!b.m_started && b.m_awoken && !b.m_destroyed && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    CallMessage(b, "Start");
                }
        }
        static void ForEachScript(string message)
        {
            foreach (var b in s_behaviours.ToArray())
                if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) CallMessage(b, message);
        }

        // Invoke / InvokeRepeating: due in game time; they keep running on disabled or inactive
        // scripts and stop on CancelInvoke or Destroy, as in Unity.
        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public float time, repeat; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, name = name, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            s_invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_invokes.Exists(e => e.owner == (object)owner && (name == null || e.name == name));
        }
        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || e.time > Time.time + 1e-4f) continue;
                if (e.repeat > 0f) e.time += e.repeat;
                else if (e.repeat == 0f) e.time = Time.time + Time.deltaTime;
                else s_invokes.Remove(e);
                CallByName(e.owner, e.name, null, false);
            }
        }

        // Coroutines
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in s_coroutines.ToArray())
                if (c.m_owner == (object)owner && !c.m_done && which(c)) c.m_done = true;
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // Runs the coroutine to its next wait.
        static void Step(Coroutine c)
        {
            c.m_stepFrame = Time.frameCount;
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.m_done = true; return; }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { c.m_done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.m_waitOn = y;
                c.m_resume = Resume.Frame;
                switch (y)
                {
                    case WaitForSeconds w: c.m_until = Time.time + w.m_seconds; return;
                    case WaitForFixedUpdate _: c.m_resume = Resume.FixedUpdate; return;
                    case WaitForEndOfFrame _: c.m_resume = Resume.EndOfFrame; return;
                    case CustomYieldInstruction _: return;
                    case IEnumerator nested: c.m_stack.Push(nested); continue;
                    default: return;
                }
            }
        }
        static bool Ready(Coroutine c)
        {
            switch (c.m_waitOn)
            {
                case WaitForSeconds _: return Time.time + 1e-4f >= c.m_until;
                case Coroutine other: return other.m_done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        static void ResumeCoroutines(Resume phase)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_resume != phase) continue;
                if (phase == Resume.Frame && c.m_stepFrame >= Time.frameCount) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                bool ready;
                try { ready = Ready(c); }
                catch (Exception ex) { Debug.LogException(ex); c.m_done = true; continue; }
                if (ready) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // Async operations (web requests, resource and scene loads) complete at the end of the
        // frame in which they were asked for (the first frame, if asked for before it).
        static readonly List<(AsyncOperation op, Action action)> s_pendingOps = new List<(AsyncOperation, Action)>();
        internal static void CompleteNextFrame(AsyncOperation op, Action action)
        {
            s_pendingOps.Add((op, action));
        }
        static void ProcessPendingOperations()
        {
            var due = s_pendingOps.ToArray();
            s_pendingOps.Clear();
            foreach (var (op, action) in due)
            {
                try { action?.Invoke(); op.Finish(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
