namespace Noodle {

    using UnityEngine;

    /// <summary>
    /// A behaviour of which one instance serves the game: the first to wake claims Instance, and
    /// only that one is the valid singleton.
    /// </summary>
    public class NoodleSingleton<T> : MonoBehaviour where T : NoodleSingleton<T> {

        static T s_instance;

        public static T Instance {
            get { return s_instance; }
        }

        protected bool IsValidSingleton {
            get { return s_instance == this; }
        }

        protected virtual void Awake() {
            if (s_instance == null) {
                s_instance = (T)this;
            }
        }
    }
}
