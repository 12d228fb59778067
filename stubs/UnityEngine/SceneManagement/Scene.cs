// Stand-in for UnityEngine.SceneManagement.Scene: the engine cannot run here. A loaded scene, known by its name and handle.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }

        public int handle { get; }

        public bool isLoaded => SceneManager.IsLoaded(this);

        public bool IsValid() => handle != 0;

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;

        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;

        public bool Equals(Scene other) => handle == other.handle;

        public override bool Equals(object other) => other is Scene s && Equals(s);

        public override int GetHashCode() => handle;
    }
}
