// Заглушка вместо Unity: цикл кадров. Хост вызывает Run, один кадр за вызов.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.PlayerLoop
{
    public static class FrameLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        static readonly List<Routine> routines = new List<Routine>();

        //Идет загрузка, или корутина ждет загрузку или следующий кадр
        public static bool Busy => WWW.inFlight > 0 || routines.Exists(routine => routine.body.Current == null || routine.body.Current is WWW);

        //Awake для ставших активными, Start для не стартовавших, Update, затем корутины
        public static void Run(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = GameObject.all.Where(gameObject => gameObject.activeInHierarchy).SelectMany(gameObject => gameObject.components.OfType<MonoBehaviour>()).ToList();
            // In this stub, Awake waits for the first frame in which the object is active, whereas
            // Unity calls it as soon as the component is added to an active object.
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started && behaviour.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.gameObject.activeInHierarchy))
                Call(behaviour, "Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if ((routine.body.Current is WWW download ? download.isDone : Time.time + 0.0001f >= routine.until) && !Advance(routine)) routines.Remove(routine);
            }
        }

        //Корутина идет сразу до первого yield
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) routines.Add(routine);
        }

        static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            // Yielding anything other than WWW or WaitForSeconds, a nested IEnumerator included,
            // only waits one frame here; Unity would run the nested coroutine first.
            routine.until = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
