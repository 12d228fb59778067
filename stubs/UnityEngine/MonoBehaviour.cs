// Stand-in for UnityEngine.MonoBehaviour: the engine cannot run here. Runs coroutines: yield null,
// WaitForSeconds, WaitUntil, a nested coroutine or enumerator, an AsyncOperation; they stop with
// StopCoroutine, StopAllCoroutines, or when the object goes inactive or is destroyed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Routine == routine))
            {
                c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.Stop();
            }
        }

        internal override void Sleep()
        {
            base.Sleep();
            StopAllCoroutines();
        }

        internal override Component CloneInto(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneInto(owner);
            copy.coroutines = new List<Coroutine>();
            return copy;
        }

        /// <summary>
        /// Advances each running coroutine once for this frame and forgets the finished ones.
        /// </summary>
        internal void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.Done)
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.Done);
        }
    }
}
