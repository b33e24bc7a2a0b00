// A stand-in for the game engine (not the engine itself): the host part that runs the scripts
// frame by frame, loads levels, copies objects and moves the car bodies with a plain physics step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each Step is one 0.02 s frame with FixedUpdate run exactly once, unlike Unity, where
        /// FixedUpdate may run zero or several times per rendered frame.
        /// </summary>
        public const float FixedStep = 0.02f;
        /// <summary>The wheel radius the physics rolls the wheels with.</summary>
        const float WheelRadius = 0.5f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static string pendingLevel;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();

        /// <summary>Game time in seconds since the game started.</summary>
        internal static double time { get; private set; }

        /// <summary>Where script output and script exceptions are printed.</summary>
        public static TextWriter Log = Console.Out;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double wake;
        }

        /// <summary>Registers a level; the first one registered is level 0.</summary>
        public static void AddScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        /// <summary>Takes an object and its children out of the scene: a prefab, never found, never run.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                objects.Remove(go);
            return root;
        }

        public static void Load(int index) => Load(scenes[index].Key);

        /// <summary>The active objects of the running scene.</summary>
        public static GameObject[] Active() => objects.Where(o => o.activeInHierarchy).ToArray();

        /// <summary>Drops the running scene and the input, and builds the named level.</summary>
        public static void Load(string name)
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            routines.Clear();
            Input.pressed.Clear();
            Input.HoldMouse(null);
            Input.HoldTouch(null);
            pendingLevel = null;
            Application.loadedLevelName = name;
            scenes.First(s => s.Key == name).Value();
        }

        /// <summary>Runs one frame: Start, FixedUpdate, physics, Update, then the coroutines that are due.</summary>
        public static void Step()
        {
            for (List<MonoBehaviour> fresh; (fresh = Scripts().Where(s => !s.started && Runs(s, true)).ToList()).Count > 0;)
                foreach (MonoBehaviour script in fresh)
                    if (Runs(script, true) && !script.started)
                    {
                        script.started = true;
                        MethodInfo start = FindMethod(script.GetType(), "Start", 0);
                        if (start != null && Call(script, start, null) is IEnumerator routine)
                            StartRoutine(script, routine);
                    }
            Send("FixedUpdate");
            Physics();
            Send("Update");
            time += FixedStep;
            foreach (Routine routine in routines.ToArray())
                if (!Runs(routine.owner, false))
                    routines.Remove(routine);
                else if (routine.wake <= time + 1e-6)
                    Advance(routine);
            Input.pressed.Clear();
            if (pendingLevel != null)
                Load(pendingLevel);
            // Prefs are written after every frame here, while Unity writes them only on
            // PlayerPrefs.Save or when the application quits.
            PlayerPrefs.Save();
        }

        static IEnumerable<MonoBehaviour> Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Runs(MonoBehaviour script, bool enabledToo) =>
            !script.Dead && script.gameObject.activeInHierarchy && (!enabledToo || script.enabled);

        static void Send(string method)
        {
            foreach (MonoBehaviour script in Scripts())
                if (script.started && Runs(script, true) && FindMethod(script.GetType(), method, 0) is MethodInfo found)
                    Call(script, found, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters) =>
            type.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);

        /// <summary>Calls a script method; an exception is printed and the frame goes on.</summary>
        internal static object Call(object script, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(script, arguments);
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e, method.DeclaringType?.Name + "." + method.Name);
                return null;
            }
        }

        static void Report(Exception e, string where) => Log.WriteLine(e.GetType().Name + ": " + e.Message + " (" + where + ")");

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Advance(routine))
                routines.Add(routine);
        }

        static bool Advance(Routine routine)
        {
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, routine.owner.GetType().Name + " coroutine");
                more = false;
            }
            if (!more)
                routines.Remove(routine);
            else
                routine.wake = time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            return more;
        }

        /// <summary>
        /// No collisions and no gravity: the torque on the wheels that a body's wheel joints hold rolls
        /// the body along x with no slip, against its mass; drag slows it; positions follow velocities.
        /// </summary>
        static void Physics()
        {
            var bodies = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList();
            var wheels = new HashSet<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies)
            {
                float torque = 0;
                foreach (WheelJoint2D joint in body.gameObject.components.OfType<WheelJoint2D>())
                    if (joint.connectedBody != null)
                    {
                        wheels.Add(joint.connectedBody);
                        torque += joint.connectedBody.torque;
                    }
                body.velocity.x += -torque / WheelRadius / body.mass * FixedStep;
            }
            foreach (Rigidbody2D body in bodies.Where(b => !wheels.Contains(b)))
            {
                float keep = 1 / (1 + FixedStep * Math.Max(body.drag, 0));
                body.velocity = new Vector2(body.velocity.x * keep, body.velocity.y * keep);
                body.transform.position = body.transform.position + new Vector3(body.velocity.x * FixedStep, body.velocity.y * FixedStep, 0);
                foreach (WheelJoint2D joint in body.gameObject.components.OfType<WheelJoint2D>())
                    if (joint.connectedBody != null)
                    {
                        joint.connectedBody.velocity = body.velocity;
                        joint.connectedBody.angularVelocity = -body.velocity.x / WheelRadius * Mathf.Rad2Deg;
                    }
            }
            foreach (Rigidbody2D body in bodies)
                body.torque = 0;
        }

        internal static void Add(GameObject go) => objects.Add(go);

        internal static void Remove(GameObject root)
        {
            root.transform.parent = null;
            foreach (GameObject go in Tree(root))
            {
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToArray().SelectMany(child => Tree(child.gameObject)));

        internal static GameObject Find(Func<GameObject, bool> match) => objects.FirstOrDefault(o => o.activeInHierarchy && match(o));

        /// <summary>
        /// Copies an object with its children and components. Field values are copied, arrays as new
        /// arrays, and references into the original point into the copy.
        /// </summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                tag = source.tag,
                layer = source.layer,
                activeSelf = source.activeSelf,
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.parent = parent;
            foreach (Component component in source.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                if (type != typeof(MonoBehaviour) && type != typeof(Transform))
                    foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                        field.SetValue(to, MapValue(field.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
                return copy;
            if (!(value is Array array))
                return value;
            var copied = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++)
                copied.SetValue(MapValue(array.GetValue(i), map), i);
            return copied;
        }
    }
}
