// Stand-in for Unity's player loop: message dispatch by name (most-derived class first, any access),
// the frame order, coroutines, Invoke, SendMessage and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Loop
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static float fixedAccumulator;

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                         .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            messageCache[(type, name)] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && m.Name != "GetEnumerator") mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                received |= !mb.destroyed && Call(mb, name, arg);
            return received;
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) return;
            mb.onEnableCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.destroyed) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || go.activeInHierarchy != nowActive) continue;
                if (nowActive) AwakeAndEnable(mb);
                else
                {
                    Disable(mb);
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transformRef.children.ToArray())
                if (child.gameObject.active && go.activeInHierarchy == nowActive) ActivationChanged(child.gameObject, nowActive);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToArray()) StopCoroutine(co);
        }

        private static void Advance(Coroutine co)
        {
            co.waiting = false;
            co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (co.done) return;
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    StopCoroutine(co);
                    foreach (Coroutine waiter in co.waiters.ToArray()) if (!waiter.done) Advance(waiter);
                    return;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is Coroutine inner)
                {
                    if (inner.done) continue;
                    inner.waiters.Add(co);
                    co.waiting = true;
                    return;
                }
                co.frame = Time.frameCount;
                co.until = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                co.endOfFrame = current is WaitForEndOfFrame;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waiting || co.endOfFrame != endOfFrame) continue;
                if (co.owner.destroyed) { StopCoroutine(co); continue; }
                if (endOfFrame || (Time.frameCount > co.frame && Time.time >= co.until)) Advance(co);
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (Time.time < i.due || Time.frameCount <= i.frame || !invokes.Remove(i)) continue;
                if (i.target.destroyed) continue;
                if (!Call(i.target, i.method)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        private static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isActiveAndEnabled) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                    if (!mb.isActiveAndEnabled) continue;
                }
                if (name != null) Call(mb, name);
            }
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, name, arg);
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            RunMessage(null);
            fixedAccumulator += dt * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunMessage("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunMessage("Update");
            RunCoroutines(false);
            RunInvokes();
            RunMessage("LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time && destroys.Remove(d)) DestroyNow(d.Key);
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.active = false;
                    ActivationChanged(go, false);
                }
                foreach (Transform child in go.transformRef.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transformRef.parentRef != null) go.transformRef.parentRef.children.Remove(go.transformRef);
                objects.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) { Disable(mb); StopCoroutines(mb); }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
                if (mb.awakened) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (c is Collider2D || c is Rigidbody2D) Physics2D.Forget(c);
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transformRef.parentRef == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            fixedAccumulator = 0;
        }
    }
}
