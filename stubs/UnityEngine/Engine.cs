// Stand-in for the Unity engine: its frame loop, coroutines and repeating invokes. Engine is no
// Unity API but the part of Unity that no script calls; the example and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Func<bool> ready;
        }

        // Waits are compared with this margin, so float sums of 0.02 s still land on their frame.
        const float Margin = 0.0001f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<Invoke> invokes = new List<Invoke>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        internal static int frameCount;

        // Empties the scene and sets the time back to 0.
        public static void Clear()
        {
            objects.Clear();
            destroyed.Clear();
            invokes.Clear();
            routines.Clear();
            started.Clear();
            Physics2D.touching.Clear();
            frameCount = 0;
        }

        public static void Play(float seconds)
        {
            for (int frames = Mathf.RoundToInt(seconds / Time.deltaTime); frames > 0; frames--)
            {
                Frame();
            }
        }

        // One frame of 0.02 s: Start of new behaviours, the physics step, Update, due invokes and
        // coroutines, then the frame's destroys.
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(started.Add).ToList())
            {
                Call(behaviour, "Start");
            }
            Physics2D.Step();
            foreach (MonoBehaviour behaviour in Behaviours().Where(started.Contains).ToList())
            {
                Call(behaviour, "Update");
            }
            invokes.RemoveAll(i => i.owner == null);
            foreach (Invoke invoke in invokes.Where(i => i.due <= Time.time + Margin).ToList())
            {
                invoke.due += invoke.rate;
                Call(invoke.owner, invoke.method);
            }
            routines.RemoveAll(r => r.owner == null);
            foreach (Routine routine in routines.Where(r => r.ready()).ToList())
            {
                Advance(routine);
            }
            foreach (GameObject gameObject in destroyed.ToList())
            {
                Remove(gameObject);
            }
            destroyed.Clear();
            frameCount++;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        // Private methods are called too, as Unity calls its messages.
        internal static void Call(Component target, string method, params object[] args)
        {
            MethodInfo found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Advance(new Routine { owner = owner, body = body });

        // Runs the coroutine up to its next yield, which tells from what frame on it may go on.
        static void Advance(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext())
            {
                return;
            }
            int frame = frameCount;
            Func<bool> condition = () => true;
            if (routine.body.Current is WaitForSeconds wait)
            {
                float due = Time.time + wait.seconds;
                condition = () => Time.time + Margin >= due;
            }
            else if (routine.body.Current is WaitUntil until)
            {
                condition = until.predicate;
            }
            routine.ready = () => frameCount > frame && condition();
            routines.Add(routine);
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
            objects.Remove(gameObject);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
