// Stand-in for the game engine's player loop (scenes, messages, coroutines, layouts, triggers, IMGUI, pointer input); not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>Drives the frames for the start program and the tests.</summary>
    internal static class EngineLoop
    {
        /// <summary>
        /// Every frame advances time by this fixed step scaled by Time.timeScale, unlike Unity,
        /// where deltaTime follows the real time elapsed.
        /// </summary>
        internal const float FrameStep = 0.02f;
        const float Epsilon = 0.0001f;
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<(Collider2D a, Collider2D b)> touching = new List<(Collider2D, Collider2D)>();
        static readonly List<KeyCode> pressed = new List<KeyCode>();
        static GameObject hovered;
        static bool building;
        static int frameCount;
        internal static int activeScene;
        internal static int? pendingScene;

        class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float at;
            internal float repeat;
        }

        /// <summary>Raised each frame right after Update, before coroutines resume, with Time.deltaTime set.</summary>
        internal static event Action AfterUpdate;

        internal static IEnumerable<GameObject> Roots => roots.Select(t => t.gameObject).ToList();

        internal static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = (name, build);
        }

        internal static int SceneIndex(string name)
        {
            return scenes.First(s => s.Value.name == name).Key;
        }

        /// <summary>Destroys what is not kept across loads, builds the scene, then wakes what it made.</summary>
        internal static void LoadScene(int buildIndex)
        {
            pendingScene = null;
            foreach (Transform root in roots.ToArray())
            {
                if (!root.gameObject.dontDestroyOnLoad)
                {
                    DestroyNow(root.gameObject);
                }
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            activeScene = buildIndex;
            building = true;
            try
            {
                scenes[buildIndex].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                Refresh(mb);
            }
        }

        internal static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        internal static void Frame()
        {
            if (pendingScene.HasValue)
            {
                LoadScene(pendingScene.Value);
            }
            frameCount++;
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            // A key pressed through PressKey is down and held for one frame only and is released
            // on the next frame, unlike Unity, where it stays held until the key goes up.
            Input.down.Clear();
            foreach (KeyCode key in Input.held.ToArray())
            {
                Input.held.Remove(key);
                InputAction.KeyChanged(key, false);
            }
            foreach (KeyCode key in pressed.ToArray())
            {
                Input.held.Add(key);
                Input.down.Add(key);
                InputAction.KeyChanged(key, true);
            }
            pressed.Clear();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // No FixedUpdate is ever sent and no physics step runs, unlike Unity's player loop.
            SendToLive("Update");
            Call(() => AfterUpdate?.Invoke());
            RunCoroutines(false);
            RunInvokes();
            SendToLive("LateUpdate");
            RunLayouts();
            RunTriggers();
            GUI.labels.Clear();
            // OnGUI is sent once per frame here, while Unity calls it for each GUI event, at least
            // once for layout and once for repaint.
            SendToLive("OnGUI");
            RunCoroutines(true);
            RunDestroys();
            if (pendingScene.HasValue)
            {
                LoadScene(pendingScene.Value);
            }
        }

        internal static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameStep - 0.001f); i > 0; i--)
            {
                Frame();
            }
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent and no object is destroyed, so OnDisable and
            // OnDestroy do not follow as they do when a Unity player quits.
            behaviours.FindAll(mb => mb.live).ForEach(mb => Send(mb, "OnApplicationQuit"));
            Call(Application.RaiseQuitting);
        }

        internal static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            touching.Clear();
            pressed.Clear();
            Input.held.Clear();
            Input.down.Clear();
            InputAction.all.Clear();
            hovered = null;
            building = false;
            pendingScene = null;
            activeScene = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        internal static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>Pointer enter, down, up and click, each to the nearest handler from target upwards.</summary>
        internal static void Click(GameObject target)
        {
            // Events go straight to the given object with no raycast, so it gets them even when
            // another object covers it or a canvas group above it blocks raycasts, unlike Unity's
            // event system.
            PointerEventData data = Point(target);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>Down, begin-drag, one drag to onto's position (delta set), triggers, end-drag, up.</summary>
        internal static void Drag(GameObject target, GameObject onto)
        {
            // There is a single OnDrag step, no drag threshold and no OnDrop; a drop is seen only
            // through the trigger pass run before end-drag, while Unity sends many drag events and
            // OnDrop to the handler under the pointer.
            PointerEventData data = Point(target);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            data.dragging = true;
            Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            Vector2 to = onto.transform.position;
            data.delta = new Vector2(to.x - data.position.x, to.y - data.position.y);
            data.position = to;
            Input.mousePosition = new Vector3(to.x, to.y, 0f);
            Execute<IDragHandler>(target, h => h.OnDrag(data));
            RunTriggers();
            Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        static PointerEventData Point(GameObject target)
        {
            PointerEventData data = new PointerEventData { button = PointerEventData.InputButton.Left, position = target.transform.position };
            Input.mousePosition = target.transform.position;
            if (hovered != target)
            {
                if (hovered != null)
                {
                    Execute<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
                }
                hovered = target;
                Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            }
            return data;
        }

        static void Execute<T>(GameObject target, Action<T> action)
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.Where(c => c is T && (!(c is Behaviour b) || b.enabledFlag)).Cast<T>().ToList();
                if (handlers.Count > 0)
                {
                    handlers.ForEach(h => Call(() => action(h)));
                    return;
                }
            }
        }

        internal static void AddRoot(Transform t)
        {
            roots.Add(t);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        /// <summary>Active scene objects in hierarchy order.</summary>
        internal static List<GameObject> ActiveObjects(bool includeInactive = false)
        {
            List<GameObject> list = new List<GameObject>();
            roots.ForEach(t => Collect(t, list, !includeInactive));
            return list;
        }

        static void Collect(Transform t, List<GameObject> list, bool activeOnly)
        {
            if (!activeOnly || t.gameObject.activeFlag)
            {
                list.Add(t.gameObject);
                t.children.ForEach(c => Collect(c, list, activeOnly));
            }
        }

        static List<MonoBehaviour> BehavioursUnder(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(go.transform, list, false);
            return list.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Runs Awake/OnEnable/OnDisable on the object and its children as their activity changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (!building)
            {
                BehavioursUnder(go).ForEach(Refresh);
            }
        }

        static void Refresh(MonoBehaviour mb)
        {
            if (!mb.awoken && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool active = !mb.destroyed && mb.owner.activeInHierarchy;
            if (active && mb.enabledFlag && !mb.live)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
            else if (!(active && mb.enabledFlag) && mb.live)
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
            if (!active)
            {
                coroutines.RemoveAll(c => c.owner == mb);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        static void Send(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = FindMethod(mb.GetType(), message);
            if (method != null)
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
                Call(() =>
                {
                    if (method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                });
            }
        }

        static void SendToLive(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started)
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>Runs an engine callback; an exception is logged and the loop goes on.</summary>
        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.owner.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            coroutines.RemoveAll(c => c.owner == owner && c.routine == routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            coroutines.RemoveAll(c => c.owner == owner && c.method == method);
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            c.frame = frameCount;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                coroutines.FindAll(waiting => waiting.routine.Current == c).ForEach(Step);
            }
            else if (c.routine.Current is WaitForSeconds wait)
            {
                c.resumeAt = Time.time + wait.seconds;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                object current = c.routine.Current;
                bool ready = current is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && c.frame != frameCount && (current is WaitForSeconds ? Time.time >= c.resumeAt - Epsilon : !(current is Coroutine inner) || inner.done);
                if (ready && coroutines.Contains(c))
                {
                    Step(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (invokes.Contains(i) && Time.time >= i.at - Epsilon)
                {
                    if (i.repeat > 0f)
                    {
                        i.at += i.repeat;
                    }
                    else
                    {
                        invokes.Remove(i);
                    }
                    MethodInfo method = FindMethod(i.target.GetType(), i.method);
                    if (method == null)
                    {
                        Debug.Log("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                        continue;
                    }
                    Call(() => method.Invoke(i.target, BindingFlags.DoNotWrapExceptions, null, null, null));
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            Predicate<(Object target, float at)> due = d => Time.time >= d.at - Epsilon;
            for (List<(Object target, float at)> now = destroys.FindAll(due); now.Count > 0; now = destroys.FindAll(due))
            {
                destroys.RemoveAll(due);
                now.ForEach(d => DestroyNow(d.target));
            }
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        /// <summary>OnDisable and OnDestroy, then the object (and its children) is gone and `== null`.</summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            List<MonoBehaviour> dying = obj is GameObject go ? BehavioursUnder(go) : new List<MonoBehaviour>();
            if (obj is MonoBehaviour single)
            {
                dying.Add(single);
            }
            foreach (MonoBehaviour mb in dying.Where(mb => mb.live))
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
            foreach (MonoBehaviour mb in dying.Where(mb => mb.awoken))
            {
                Send(mb, "OnDestroy");
            }
            if (obj is GameObject dead)
            {
                (dead.transform.parent == null ? roots : dead.transform.parent.children).Remove(dead.transform);
                List<GameObject> all = new List<GameObject>();
                Collect(dead.transform, all, false);
                foreach (GameObject o in all)
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
            coroutines.RemoveAll(co => co.owner.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        /// <summary>Each enabled layout group in the active hierarchy places its children, as the canvas does before drawing.</summary>
        static void RunLayouts()
        {
            // Only horizontal layout groups are placed; Unity also lays out vertical and grid
            // groups and applies content size fitters.
            foreach (UI.HorizontalLayoutGroup group in ActiveObjects().SelectMany(o => o.components.OfType<UI.HorizontalLayoutGroup>()).Where(g => g.enabledFlag).ToList())
            {
                Call(group.Layout);
            }
        }

        /// <summary>Enter/exit for each pair of enabled 2D colliders (one a trigger) whose boxes came to overlap or stopped.</summary>
        static void RunTriggers()
        {
            // Unity sends trigger messages only when one of the pair has a Rigidbody2D; this pass
            // needs none and never sends OnTriggerStay2D.
            List<Collider2D> colliders = ActiveObjects().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabledFlag).ToList();
            List<(Collider2D a, Collider2D b)> now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            List<(Collider2D a, Collider2D b)> before = touching;
            touching = now;
            foreach ((Collider2D a, Collider2D b) in before.Where(p => !Contains(now, p)))
            {
                Trigger(a, b, "OnTriggerExit2D");
            }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !Contains(before, p)))
            {
                Trigger(a, b, "OnTriggerEnter2D");
            }
        }

        static bool Contains(List<(Collider2D a, Collider2D b)> pairs, (Collider2D a, Collider2D b) p)
        {
            return pairs.Exists(q => (ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b)) || (ReferenceEquals(q.a, p.b) && ReferenceEquals(q.b, p.a)));
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            Vector2 sa = ((RectTransform)a.transform).sizeDelta;
            Vector2 sb = ((RectTransform)b.transform).sizeDelta;
            // Centres are compared against half the summed RectTransform sizes, ignoring collider
            // size, offset, rotation and scale, and the casts above throw for a plain Transform,
            // while Unity tests the collider's own shape; boxes that only touch at an edge do not
            // count.
            return Math.Abs(pa.x - pb.x) * 2f < sa.x + sb.x && Math.Abs(pa.y - pb.y) * 2f < sa.y + sb.y;
        }

        static void Trigger(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (!self.owner.destroyed)
                {
                    self.owner.components.OfType<MonoBehaviour>().ToList().ForEach(mb => Send(mb, message, other));
                }
            }
        }
    }
}
