/* Stand-in for the part of the Unity engine's player loop that the scripts in src/ rest on.
 * It is not the engine: a host (a scene built in code, or a test) calls Step to run one frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(double time, MonoBehaviour target, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        static readonly List<(IEnumerator routine, int frame, double time)> routines = new List<(IEnumerator, int, double)>();
        internal static double time;
        static int frame;

        /// <summary>Empties the scene, the pending Invokes and coroutines, and the keys, for a new scene.</summary>
        public static void Reset() {
            scene.Clear();
            invokes.Clear();
            routines.Clear();
            Input.held.Clear();
            Input.down.Clear();
        }

        /// <summary>
        /// Runs one frame of the given length with the given keys held: Start once before a script's first Update,
        /// then Update, on every active object and enabled script; then the Invokes and coroutines that are due.
        /// </summary>
        public static void Step(float seconds, params KeyCode[] keys) {
            Input.down = new HashSet<KeyCode>(keys.Where(k => !Input.held.Contains(k)));
            Input.held = new HashSet<KeyCode>(keys);
            Time.deltaTime = seconds;
            time += seconds;
            frame++;

            Behaviour[] live = scene.Where(o => o.activeInHierarchy).SelectMany(o => o.behaviours).ToArray();
            foreach (Behaviour b in live) {
                if (!b.startCalled && b.isActiveAndEnabled) {
                    b.startCalled = true;
                    b.Call("Start");
                }
            }
            foreach (Behaviour b in live) {
                if (b.startCalled && b.isActiveAndEnabled) b.Call("Update");
            }
            foreach (var i in invokes.Where(i => i.time <= time).OrderBy(i => i.time).ToArray()) {
                invokes.Remove(i);
                i.target.Call(i.method);
            }
            foreach (var r in routines.ToArray()) {
                if (r.frame <= frame && r.time <= time) {
                    routines.Remove(r);
                    Resume(r.routine);
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield: null resumes it next frame, WaitForSeconds after its time.</summary>
        internal static void Resume(IEnumerator routine) {
            if (!routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((routine, frame + 1, time + wait));
        }
    }
}
